/*
 * A Mono installation, known by the folder that holds its class library profiles. The bleeding-edge
 * installation sits in the dependencies folder as MonoBleedingEdge, with its profiles under
 * lib/mono.
 */
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public abstract class MonoInstallationBase
    {
        public abstract NPath RootProfileDirectory { get; }
    }

    public class MonoInstallationNew : MonoInstallationBase
    {
        public override NPath RootProfileDirectory => CommonPaths.Il2CppDependencies.Combine("MonoBleedingEdge", "lib", "mono");
    }
}
