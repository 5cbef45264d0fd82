/*
 * Resolves the UnitTest++ folder once, at type initialization, and exposes it through the shared
 * Current instance.
 */
using System;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public class UnitTestPlusPlusInstall
    {
        private readonly NPath _installRoot;

        private UnitTestPlusPlusInstall()
        {
            _installRoot = FindInstallRoot();
        }

        public NPath Path
        {
            get { return _installRoot; }
        }

        /// <summary>
        /// Prefers the copy under the dependencies folder, nested in UnitTest-cpp when the engine
        /// source tree is found and flat otherwise; without it, falls back to the engine source
        /// tree, and throws if neither is found.
        /// </summary>
        static NPath FindInstallRoot()
        {
            if (Il2CppDependencies.Available && UnitySourceCode.Available)
            {
                return CommonPaths.Il2CppDependencies.Combine("UnitTest-cpp").Combine("UnitTest++");
            }
            if (Il2CppDependencies.Available && !UnitySourceCode.Available)
            {
                return Il2CppDependencies.Root.Combine("UnitTest++");
            }
            if (!UnitySourceCode.Available)
                throw new InvalidOperationException("Unable to find UnitTest++ install.");

            return UnitySourceCode.Paths.UnityRoot.Combine("External/UnitTest++/src");
        }

        /// <summary>
        /// Built by the static initializer, so a failure in FindInstallRoot surfaces as
        /// TypeInitializationException on first use of the class.
        /// </summary>
        public static UnitTestPlusPlusInstall Current = new UnitTestPlusPlusInstall();
    }
}
