/*
 * Gathers helpers that read a profile's runtime path and installation, build the macOS arch
 * command prefix for launching the runtime in 32- or 64-bit mode, and pick the platform's
 * search-path separator.
 */
using System;
using System.Collections.Generic;
using NiceIO;
using Unity.IL2CPP.Common.Profiles;

namespace Unity.IL2CPP.Common
{
    public static class MonoInstall
    {
        public static NPath ProfilePathFor(ProfileBase profile)
        {
            return profile.ProfilePath;
        }

        public static MonoInstallationBase InstallFor(ProfileBase profile)
        {
            return profile.MonoInstall;
        }

        public static IEnumerable<string> ArgumentsForArchCommand(string monoExecutable, bool use64BitMono)
        {
            // Any platform other than macOS throws before the list is built.
            if (!PlatformUtils.IsOSX())
                throw new InvalidOperationException("The platform should be OSX to call this method.");

            // Yields the arch flag and then the executable, so ("mono", true) gives -x86_64 mono.
            return new List<string>
            {
                use64BitMono ? "-x86_64" : "-i386",
                monoExecutable
            };
        }

        public static string MonoPathSeparator
        {
            get
            {
                return PlatformUtils.IsWindows() ? ";" : ":";
            }
        }

        public static MonoInstallationNew BleedingEdge = new MonoInstallationNew();

    }
}
