// Stand-in for the engine's collections package (Unity.Collections). Not the real package.
namespace Unity.Collections
{
    // Exists only so that the namespace Unity.Collections exists (src has a using of it).
    internal static class Placeholder
    {
    }
}
