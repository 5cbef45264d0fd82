/*
 * Finds the netstandard reference assemblies and compatibility shims of one version in the
 * dependencies folder: NetStandard/<version>/ref, and shims/netstandard1 and shims/netfx beside it.
 * The version is written as given, so 2.0.0 and 1.0 name different folders.
 */
using System;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public static class NetStandardInstall
    {
        static NPath VersionDirectoryFor(Version version) => CommonPaths.Il2CppDependencies.Combine("NetStandard", version.ToString());

        public static NPath ReferenceAssembliesDirectoryFor(Version version) => VersionDirectoryFor(version).Combine("ref");

        public static NPath NetStandard1CompatShimsDirectoryFor(Version version) => VersionDirectoryFor(version).Combine("shims", "netstandard1");

        public static NPath FrameworkCompatShimsDirectoryFor(Version version) => VersionDirectoryFor(version).Combine("shims", "netfx");
    }
}
