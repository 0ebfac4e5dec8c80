// Stand-in for Unity: namespaces that the scripts name in a using and take nothing from.
namespace UnityEngine.SceneManagement { internal static class NamespaceMarker { } }
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
