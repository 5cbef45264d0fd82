/*
 * Reserves a random, currently unused file name under the shared IL2CPP temporary root, and
 * deletes the file on Dispose if it exists by then. The file itself is never created here; the
 * caller does that.
 */
using System;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public sealed class TempFile : IDisposable
    {
        public readonly NPath Path;

        private TempFile(NPath path)
        {
            Path = path;
        }

        public static TempFile CreateRandom()
        {
            var path = TempDir.Il2CppTemporaryDirectoryRoot.Combine(System.IO.Path.GetRandomFileName());
            // Draws new random names until one is not already taken, so an existing file is never
            // handed out and later deleted.
            while (path.Exists())
                path = TempDir.Il2CppTemporaryDirectoryRoot.Combine(System.IO.Path.GetRandomFileName());

            return new TempFile(path);
        }

        public void Dispose()
        {
            if (Path.Exists())
            {
                Path.Delete();
            }
        }
    }
}
