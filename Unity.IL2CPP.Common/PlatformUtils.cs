/*
 * Tells which operating system the build host runs, and picks one of three values by it.
 */
using System;
using System.Runtime.InteropServices;

namespace Unity.IL2CPP.Common
{
    public static class PlatformUtils
    {
        public static bool IsWindows() => RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

        public static bool IsOSX() => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

        public static bool IsLinux() => RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

        /// <summary>
        /// Any other host gets NotSupportedException, as the toolchain selectors do.
        /// </summary>
        public static T Pick<T>(T windows, T osx, T linux)
        {
            if (IsWindows()) return windows;
            if (IsOSX()) return osx;
            if (IsLinux()) return linux;
            throw new NotSupportedException("Unknown or unsupported OS");
        }
    }
}
