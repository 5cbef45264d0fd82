/*
 * Lists the .dll and .exe files of a folder that hold .NET metadata; native binaries and other
 * files with those endings are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.PortableExecutable;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    /// <summary>
    /// ManagedAssemblyFiles narrows a folder listing in two passes: a cheap case-insensitive
    /// extension test, then IsManagedAssembly, which opens each remaining file and asks its PE
    /// headers whether it carries metadata. Both filters are deferred, so files are opened only as
    /// the caller enumerates.
    /// </summary>
    public static class ManagedAssemblyFilesExtensions
    {
        public static IEnumerable<NPath> ManagedAssemblyFiles(this NPath directory, bool recurse)
        {
            var searchOption = recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            // The extension match ignores case, so Foo.DLL and Bar.Exe count too.
            return Directory.EnumerateFiles(directory.ToString(), "*", searchOption)
                .Where(f => f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                .Where(IsManagedAssembly)
                .Select(f => f.ToNPath());
        }

        static bool IsManagedAssembly(string file)
        {
            try
            {
                // HasMetadata reads the PE headers, and a file that is not a valid PE image throws
                // BadImageFormatException there.
                using (var stream = File.OpenRead(file))
                using (var reader = new PEReader(stream))
                    return reader.HasMetadata;
            }
            catch (BadImageFormatException)
            {
                return false;
            }
        }
    }
}
