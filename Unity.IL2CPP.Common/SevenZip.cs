/*
 * Locates the bundled 7za archiver for the current host under the IL2CPP dependencies root. There
 * are two folder layouts: one used when the engine source tree is found and one used otherwise.
 */
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public static class SevenZip
    {
        /// <summary>
        /// True only when the dependencies folder is available and the executable actually exists
        /// at the path chosen for this host.
        /// </summary>
        public static bool Available => Il2CppDependencies.Available && Path.Exists();

        public static NPath Path
        {
            get
            {
                // When the engine source tree is found, the archiver lives under a 7z folder with
                // one subfolder per OS; otherwise it uses flat per-OS folders.
                if (UnitySourceCode.Available)
                {
                    // OSX and Linux are checked first, so any other host falls back to the Windows
                    // executable.
                    if (PlatformUtils.IsOSX())
                        return Il2CppDependencies.Root.Combine("7z/osx/7za");
                    if (PlatformUtils.IsLinux())
                        return Il2CppDependencies.Root.Combine("7z/linux64/7za");
                    return Il2CppDependencies.Root.Combine("7z/win64/7za.exe");
                }

                if (PlatformUtils.IsOSX())
                    return Il2CppDependencies.Root.Combine("7za-mac-x64/7za");
                if (PlatformUtils.IsLinux())
                    return Il2CppDependencies.Root.Combine("7za-linux-x64/7za");
                return Il2CppDependencies.Root.Combine("7za-win-x64/7za.exe");
            }
        }
    }
}
