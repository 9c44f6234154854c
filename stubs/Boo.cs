// Stand-in for the Boo language runtime (not served by any registry): the two runtime services
// that src/ calls.
using System;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string left, object right) { return left + Convert.ToString(right); }
        public static object Coerce(object value, Type toType) { return Convert.ChangeType(value, toType); }
    }
}
