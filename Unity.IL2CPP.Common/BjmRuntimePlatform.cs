/*
 * Describes the Bjm target as a platform whose code never executes on the build host.
 */
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public class BjmRuntimePlatform : RuntimePlatform
    {
        public override string Name => "Bjm";
        public override bool ExecutesOnHostMachine => false;
    }
}
