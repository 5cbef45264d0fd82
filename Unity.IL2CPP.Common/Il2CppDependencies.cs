/*
 * The folder of bundled tools and SDKs, and whether it is there.
 */
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public static class Il2CppDependencies
    {
        public static NPath Root => CommonPaths.Il2CppDependencies;

        public static bool Available => Root.Exists();
    }
}
