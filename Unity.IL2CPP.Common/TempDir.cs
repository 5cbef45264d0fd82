/*
 * Owns the shared IL2CPP temporary root, il2cpp under the system temporary folder, created on
 * first read. It hands out empty named scratch folders as TempDirContext objects, and cleans
 * folders forgivingly: an entry that cannot be deleted, such as a file still in use, is left
 * behind and the rest is removed.
 */
using System;
using System.IO;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public static class TempDir
    {
        public static NPath Il2CppTemporaryDirectoryRoot
        {
            get
            {
                var root = Path.GetTempPath().ToNPath().Combine("il2cpp");
                Directory.CreateDirectory(root.ToString());
                return root;
            }
        }

        /// <summary>
        /// Any earlier contents of the named folder are cleaned first, so the context starts
        /// empty.
        /// </summary>
        public static TempDirContext Empty(string name, bool noClean = false, bool deleteRootDirectory = false)
        {
            var directory = Il2CppTemporaryDirectoryRoot.Combine(name);
            if (directory.Exists())
                ForgivingCleanDirectory(directory, false);
            Directory.CreateDirectory(directory.ToString());
            return new TempDirContext(directory, noClean, deleteRootDirectory);
        }

        public static void ForgivingCleanDirectory(NPath directory, bool deleteRoot)
        {
            foreach (var entry in Directory.GetFileSystemEntries(directory.ToString()))
                DeleteForgiving(entry.ToNPath());

            if (deleteRoot)
                DeleteForgiving(directory);
        }

        static void DeleteForgiving(NPath path)
        {
            try
            {
                path.Delete();
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
