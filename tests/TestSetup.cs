using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Tests
{
    /// <summary>
    /// Points IL2CPP_ROOT at a fresh folder with an empty dependencies folder before any test runs,
    /// so every path the common library derives from it is known.
    /// </summary>
    static class TestSetup
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "il2cpp-tests-" + Guid.NewGuid());
        public static readonly string Dependencies = Path.Combine(Root, "dependencies");
        public static readonly string MonoProfiles = Path.Combine(Dependencies, "MonoBleedingEdge", "lib", "mono");

        [ModuleInitializer]
        internal static void PointAtTestRoot()
        {
            Directory.CreateDirectory(Dependencies);
            Environment.SetEnvironmentVariable("IL2CPP_ROOT", Root);
            Environment.SetEnvironmentVariable("IL2CPP_DEPENDENCIES", null);
            Environment.SetEnvironmentVariable("IL2CPP_UNITY_ROOT", null);
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Root, "work", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void CreateFiles(string folder, params string[] names)
        {
            Directory.CreateDirectory(folder);
            foreach (var name in names)
                File.WriteAllText(Path.Combine(folder, name), "");
        }
    }
}
