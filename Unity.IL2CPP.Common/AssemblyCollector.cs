/*
 * Collects the assemblies to convert: the roots first, then every assembly they reference,
 * directly or not, each once, in the order they are found.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public static class AssemblyCollector
    {
        public static IEnumerable<AssemblyDefinition> CollectAssembliesToConvert(NPath[] roots, AssemblyLoader loader, AssemblyDependenciesComponent dependencies)
        {
            var collected = new List<AssemblyDefinition>();
            var pending = new Queue<AssemblyDefinition>(roots.Select(loader.Load));
            while (pending.Count > 0)
            {
                var assembly = pending.Dequeue();
                if (collected.Contains(assembly))
                    continue;

                collected.Add(assembly);
                foreach (var reference in dependencies.GetReferencedAssembliesFor(assembly, loader))
                    pending.Enqueue(reference);
            }

            return collected;
        }
    }

    /// <summary>
    /// Lists the assemblies that one assembly references, as the loader resolves them. A reference
    /// that no search folder holds, such as a framework assembly outside the profile folders, is
    /// left out.
    /// </summary>
    public class AssemblyDependenciesComponent
    {
        public IEnumerable<AssemblyDefinition> GetReferencedAssembliesFor(AssemblyDefinition assembly, AssemblyLoader loader)
        {
            foreach (var reference in assembly.Modules.SelectMany(m => m.AssemblyReferences))
            {
                AssemblyDefinition resolved;
                try
                {
                    resolved = loader.Resolve(reference);
                }
                catch (AssemblyResolutionException)
                {
                    continue;
                }

                yield return resolved;
            }
        }
    }
}
