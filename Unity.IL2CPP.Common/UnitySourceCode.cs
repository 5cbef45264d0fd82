/*
 * Finds the engine source tree root once and reports whether it exists.
 */
using System;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public static class UnitySourceCode
    {
        public static bool Available => UnitySourceCode.Paths.UnityRoot != null;

        public static class Paths
        {
            private static readonly NPath _unityRoot;

            /// <summary>
            /// The IL2CPP_UNITY_ROOT environment variable wins when set and non-empty; otherwise
            /// the search walks up from the IL2CPP root's parent to a folder holding build.pl. Runs
            /// once, so later changes to the variable are not seen.
            /// </summary>
            static Paths()
            {
                var environmentOverride = Environment.GetEnvironmentVariable("IL2CPP_UNITY_ROOT");
                if (!string.IsNullOrEmpty(environmentOverride))
                {
                    _unityRoot = environmentOverride.ToNPath();
                    return;
                }

                // If Il2CppRoot is null, the whole chain yields null and Available becomes false.
                _unityRoot = CommonPaths.Il2CppRoot?.Parent.ParentContaining("build.pl");
            }

            public static NPath UnityRoot => _unityRoot;
        }
    }
}
