// Stand-in for the Unity engine's built-in components (UnityEngine is not rebuilt): nothing is drawn
// or heard; they hold their state, and the plain physics in Engine moves the bodies.
using System;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] points = new Vector3[2];
        public void SetWidth(float start, float end) { }
        public void SetVertexCount(int count) { Array.Resize(ref points, count); }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class Mesh
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, volume = 1;
        public int plays;
        public void Play() { plays++; }
    }

    // Each clip lasts one second of scaled time.
    public class Animation : Behaviour
    {
        internal float left;
        public string clip = "";
        public bool isPlaying { get { return left > 0; } }
        public void Play() { Play("default"); }
        public void Play(string name) { clip = name; left = 1; }
        public void Stop() { left = 0; }
    }

    // Orthographic, looking along +z, height 2 x orthographicSize, width by the screen's aspect.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main
        {
            get
            {
                foreach (var o in GameObject.FindGameObjectsWithTag("MainCamera")) if (o.camera) return o.camera;
                return null;
            }
        }
        Vector3 Half { get { return new Vector3(orthographicSize * Screen.width / Screen.height, orthographicSize, 1); } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position, h = Half;
            return new Vector3(c.x + (v.x * 2 - 1) * h.x, c.y + (v.y * 2 - 1) * h.y, c.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 c = transform.position, h = Half;
            return new Vector3((w.x - c.x) / h.x / 2 + 0.5f, (w.y - c.y) / h.y / 2 + 0.5f, w.z - c.z);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public float mass = 1, drag;
        public Vector3 velocity;
        internal Vector3 force;
        public void AddForce(Vector3 f) { force = force + f; }
        // Bodies don't turn here, so a force at a point acts as the force alone.
        public void AddForceAtPosition(Vector3 f, Vector3 position) { AddForce(f); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (dist > explosionRadius) return;
            AddForce((dist > 0 ? d / dist : new Vector3(0, 1, 0)) * (explosionForce * (1 - dist / explosionRadius)));
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        internal Vector3 offset;
        internal Rigidbody linkedTo;
    }

    // Keeps its connected body within maxDistance of its own position.
    public class SpringJoint : Joint
    {
        public float minDistance, maxDistance;
    }

    // Hinge and fixed joints carry their own body along with the connected one.
    public class HingeJoint : Joint
    {
        public Vector3 axis = new Vector3(1, 0, 0);
        public float breakTorque = float.PositiveInfinity;
    }

    public class FixedJoint : Joint
    {
    }

    // A box at the object's position, the size of its scale.
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        public Vector3 ClosestPointOnBounds(Vector3 p)
        {
            Bounds b = bounds;
            return new Vector3(Math.Clamp(p.x, b.min.x, b.max.x), Math.Clamp(p.y, b.min.y, b.max.y), Math.Clamp(p.z, b.min.z, b.max.z));
        }
    }
}
