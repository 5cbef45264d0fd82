/*
 * Reads assemblies with Mono.Cecil and resolves their references by name from a fixed list of
 * search folders, trying name.dll and then name.exe in each folder in order. Each assembly name is
 * read once and kept until Dispose, which closes them all. A name that no folder holds throws
 * AssemblyResolutionException.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public class AssemblyLoader : IAssemblyResolver
    {
        private readonly NPath[] _searchDirectories;
        private readonly ReaderParameters _readerParameters;
        private readonly Dictionary<string, AssemblyDefinition> _loaded = new Dictionary<string, AssemblyDefinition>();

        public AssemblyLoader(IEnumerable<NPath> searchDirectories, bool readSymbols, bool applyWindowsRuntimeProjections, ReadingMode readingMode)
        {
            _searchDirectories = searchDirectories.ToArray();
            _readerParameters = new ReaderParameters(readingMode)
            {
                AssemblyResolver = this,
                ReadSymbols = readSymbols,
                ApplyWindowsRuntimeProjections = applyWindowsRuntimeProjections
            };
        }

        /// <summary>
        /// A file whose assembly name was already read gives the assembly read first.
        /// </summary>
        public AssemblyDefinition Load(NPath path)
        {
            var assembly = AssemblyDefinition.ReadAssembly(path.ToString(), _readerParameters);
            if (_loaded.TryGetValue(assembly.Name.Name, out var known))
            {
                assembly.Dispose();
                return known;
            }

            _loaded.Add(assembly.Name.Name, assembly);
            return assembly;
        }

        public AssemblyDefinition Resolve(AssemblyNameReference name)
        {
            return Resolve(name, _readerParameters);
        }

        public AssemblyDefinition Resolve(AssemblyNameReference name, ReaderParameters parameters)
        {
            if (_loaded.TryGetValue(name.Name, out var known))
                return known;

            foreach (var directory in _searchDirectories)
            {
                foreach (var extension in new[] { ".dll", ".exe" })
                {
                    var candidate = directory.Combine(name.Name + extension);
                    if (candidate.FileExists())
                        return Load(candidate);
                }
            }

            throw new AssemblyResolutionException(name);
        }

        public void Dispose()
        {
            foreach (var assembly in _loaded.Values)
                assembly.Dispose();
            _loaded.Clear();
        }
    }
}
