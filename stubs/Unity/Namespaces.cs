// Stand-in for the Unity namespaces the game names in using directives but takes nothing from.
namespace UnityEngine.SceneManagement
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespaceAnchor
    {
    }
}
