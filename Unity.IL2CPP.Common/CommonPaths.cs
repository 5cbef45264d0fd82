/*
 * Names the IL2CPP root, its build tree and its dependencies folder. The IL2CPP_ROOT environment
 * variable wins when set and non-empty; otherwise the root is the nearest folder at or above the
 * running program's folder that holds a build folder, or the program's folder itself when none
 * does. The dependencies folder is IL2CPP_DEPENDENCIES when set, else the root's dependencies
 * folder. Each read looks again, so a changed variable is seen at once.
 */
using System;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public static class CommonPaths
    {
        public static NPath Il2CppRoot
        {
            get
            {
                var environmentOverride = Environment.GetEnvironmentVariable("IL2CPP_ROOT");
                if (!string.IsNullOrEmpty(environmentOverride))
                    return environmentOverride.ToNPath();

                var programFolder = AppContext.BaseDirectory.ToNPath();
                return programFolder.ParentContaining("build") ?? programFolder;
            }
        }

        public static BuildDirectory Il2CppBuild => BuildDirectory.Default;

        public static NPath Il2CppDependencies
        {
            get
            {
                var environmentOverride = Environment.GetEnvironmentVariable("IL2CPP_DEPENDENCIES");
                if (!string.IsNullOrEmpty(environmentOverride))
                    return environmentOverride.ToNPath();

                return Il2CppRoot.Combine("dependencies");
            }
        }
    }
}
