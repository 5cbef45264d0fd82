/*
 * Wraps a scratch directory and clears its contents when disposed, unless cleanup was switched
 * off; the root folder itself is removed only when requested. RandomPath only builds a random name
 * inside the directory and does not touch the disk, while CreateRandomFile also creates that file.
 */
using System;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public sealed class TempDirContext : IDisposable
    {
        public readonly NPath Directory;

        private readonly bool _noClean;
        private readonly bool _deleteRootDirectory;

        internal TempDirContext(NPath directory, bool noClean, bool deleteRootDirectory)
        {
            Directory = directory;
            _noClean = noClean;
            _deleteRootDirectory = deleteRootDirectory;
        }

        public void Dispose()
        {
            // The existence check lets Dispose run after the directory has already been removed.
            if (!_noClean && Directory.Exists())
            {
                TempDir.ForgivingCleanDirectory(Directory, _deleteRootDirectory);
            }
        }

        public NPath CreateRandomFile()
        {
            return RandomPath().CreateFile();
        }

        public NPath RandomPath()
        {
            // Example: a random name such as "abc12def.xyz" becomes Directory/abc12def.xyz;
            // nothing is created here, and no uniqueness check is made.
            return Directory.Combine(System.IO.Path.GetRandomFileName());
        }
    }
}
