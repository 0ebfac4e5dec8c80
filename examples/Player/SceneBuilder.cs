// The host's scene loading: what Unity does when it loads a scene file. Objects are created, their serialized
// fields filled, prefabs kept as assets outside the scene; Awake and OnEnable come when the load ends.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class SceneBuilder
    {
        // The folder of the app's Resources (src/Assets/Resources), found from the working or the program's folder,
        // or from where this program was built.
        public static string ResourcesFolder()
        {
            var built = typeof(SceneBuilder).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "SourceFolder");
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, built?.Value ?? "." })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var p = Path.Combine(d.FullName, "src", "Assets", "Resources");
                    if (Directory.Exists(p)) return p;
                }
            throw new DirectoryNotFoundException("src/Assets/Resources not found above " + Directory.GetCurrentDirectory());
        }

        public static void BeginLoad()
        {
            Device.Register();                                      // the device's hooks, before the scene runs
            EngineHost.Reset();
            EngineHost.ResourcesFolder = ResourcesFolder();
            EngineHost.BeginLoad();
        }

        public static void EndLoad() { EngineHost.EndLoad(); }

        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = Obj(name, parent);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        public static GameObject UI(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        // A prefab: an asset object, outside the scene.
        public static GameObject Prefab(string name, Action<GameObject> build) { return Prefab(name, build, new Type[0]); }

        // A prefab of the UI: its root has a RectTransform.
        public static GameObject UIPrefab(string name, Action<GameObject> build) { return Prefab(name, build, typeof(RectTransform)); }

        static GameObject Prefab(string name, Action<GameObject> build, params Type[] components)
        {
            bool was = EngineHost.CreatingAssets;
            EngineHost.CreatingAssets = true;
            try
            {
                var go = new GameObject(name, components);
                build(go);
                return go;
            }
            finally { EngineHost.CreatingAssets = was; }
        }

        public static void Set(object target, string field, object value) { EngineHost.Set(target, field, value); }

        public static TextAsset Text(string path)
        {
            var t = Resources.Load<TextAsset>(path);
            if (t == null) throw new FileNotFoundException("Resources/" + path);
            return t;
        }

        // Every Unity object that a component's serialized fields name and that the scene did not give explicitly:
        // a plain object named after the field, under the given parent, with the component the field's type asks for.
        public static void Wire(Component c, Transform parent)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.GetValue(c) as UnityEngine.Object) continue;
                    var made = Placeholder(f.FieldType, f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name, parent);
                    if (made != null) f.SetValue(c, made);
                }
        }

        public static UnityEngine.Object Placeholder(Type type, string name, Transform parent)
        {
            if (type == typeof(GameObject)) return UI(name, parent);
            if (type == typeof(Transform) || type == typeof(RectTransform)) return UI(name, parent).transform;
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var go = UI(name, parent);
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D(4, 4) { name = name } };
            return null;
        }
    }
}
