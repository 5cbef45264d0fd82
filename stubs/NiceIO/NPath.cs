/*
 * Stand-in for the NiceIO path library, which no registry here serves. It holds only the members
 * this project calls: a path value backed by System.IO. Two paths are equal when they name the same
 * full path.
 */
using System;
using System.IO;
using System.Linq;

namespace NiceIO
{
    public class NPath
    {
        private readonly string _path;

        public NPath(string path)
        {
            _path = path;
        }

        public static NPath CurrentDirectory => new NPath(Directory.GetCurrentDirectory());

        public string FileName => Path.GetFileName(_path);

        public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(_path);

        public NPath Parent
        {
            get
            {
                var parent = Path.GetDirectoryName(Path.GetFullPath(_path));
                return parent == null ? null : new NPath(parent);
            }
        }

        public NPath Combine(params string[] parts)
        {
            return new NPath(Path.Combine(new[] { _path }.Concat(parts).ToArray()));
        }

        /// <summary>
        /// Walks up from this folder and returns the first one that holds a file or folder of the
        /// given name, or null when none does.
        /// </summary>
        public NPath ParentContaining(string name)
        {
            for (var dir = this; dir != null; dir = dir.Parent)
            {
                if (dir.Combine(name).Exists())
                    return dir;
            }
            return null;
        }

        public bool Exists() => File.Exists(_path) || Directory.Exists(_path);

        public bool FileExists() => File.Exists(_path);

        public NPath[] Files(string pattern)
        {
            return Directory.GetFiles(_path, pattern).Select(f => new NPath(f)).ToArray();
        }

        public NPath CreateFile()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllBytes(_path, Array.Empty<byte>());
            return this;
        }

        public void Delete()
        {
            if (Directory.Exists(_path))
                Directory.Delete(_path, true);
            else
                File.Delete(_path);
        }

        public override string ToString() => _path;

        public static explicit operator string(NPath path) => path._path;

        public override bool Equals(object obj)
        {
            return obj is NPath other && Path.GetFullPath(_path) == Path.GetFullPath(other._path);
        }

        public override int GetHashCode() => Path.GetFullPath(_path).GetHashCode();
    }

    public static class NPathExtensions
    {
        public static NPath ToNPath(this string path) => new NPath(path);
    }
}
