// Stand-in for Unity's physics queries and camera projection: ray casts against BoxColliders (boxes in their
// transform's space) and a plain perspective camera. There is no simulation and nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// With no shape, bounds here is an empty box at the transform's position, while Unity's
        /// Collider.bounds is the world box around the collider's shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// A collider that is not a BoxCollider is never hit here, whatever its shape, while Unity
        /// tests its real shape.
        /// </summary>
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }

        // The ray is taken into the box's local space, where the box is axis-aligned. As in Unity, a ray that
        // starts inside the box does not hit it.
        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var toLocal = transform.worldToLocalMatrix;
            var localRay = new Ray(toLocal.MultiplyPoint3x4(ray.origin), toLocal.MultiplyVector(ray.direction));
            float d;
            if (!new Bounds(center, size).IntersectRay(localRay, out d) || new Bounds(center, size).Contains(localRay.origin)) return false;
            var point = transform.localToWorldMatrix.MultiplyPoint3x4(localRay.GetPoint(d));
            float dist = Vector3.Distance(ray.origin, point);
            if (dist > maxDistance) return false;
            hitInfo = new RaycastHit { point = point, distance = dist, collider = this };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        // The project's own layers are those its code names; each gets the next user layer from 8 on.
        public static int NameToLayer(string layerName)
        {
            int i = s_Names.IndexOf(layerName);
            if (i >= 0) return i;
            // A name that is not yet known gets a new layer here, while Unity returns -1 for an
            // unknown name.
            s_Names.Add(layerName);
            return s_Names.Count - 1;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit h;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, maxDistance)) hits.Add(h);
            }
            // Hits are sorted nearest first here, while Unity's RaycastAll gives them in no set
            // order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelWidth / (float)pixelHeight; } set { m_Aspect = value; } }
        float m_Aspect;
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

        Matrix4x4? m_Projection;
        public Matrix4x4 projectionMatrix
        {
            get { return m_Projection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { m_Projection = value; }
        }

        // A point of the screen (pixels, z = distance along the view) and the camera's local view space.
        Vector3 ScreenToLocal(Vector3 p, float z)
        {
            float nx = p.x / pixelWidth * 2f - 1f, ny = p.y / pixelHeight * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }
        /// <summary>
        /// The ray starts at the camera's own position, or on the camera's plane when orthographic,
        /// while Unity starts it on the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var l = ScreenToLocal(position, 1f);
            if (orthographic) return new Ray(transform.position + transform.rotation * new Vector3(l.x, l.y, 0f), transform.forward);
            return new Ray(transform.position, transform.rotation * l);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hx, hy;
            if (orthographic) { hx = orthographicSize * aspect; hy = orthographicSize; }
            else { float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); hx = t * aspect * l.z; hy = t * l.z; }
            return new Vector3((l.x / hx + 1f) * 0.5f * pixelWidth, (l.y / hy + 1f) * 0.5f * pixelHeight, l.z);
        }
    }
}
