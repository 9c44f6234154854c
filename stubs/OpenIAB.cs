// Stand-in for the OpenIAB billing service (billing, not rebuilt): a purchase request is recorded and
// printed, and answered unpaid: nothing is granted.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public static class OpenIAB
    {
        public static readonly List<string> requested = new List<string>();
        public static void purchaseProduct(string sku) { purchaseProduct(sku, ""); }
        public static void purchaseProduct(string sku, string developerPayload)
        {
            requested.Add(sku);
            Console.WriteLine("OpenIAB.purchaseProduct " + sku + ": unpaid, nothing granted");
        }
        public static void unbindService() { Console.WriteLine("OpenIAB.unbindService"); }
    }
}
