/*
 * Describes the PSP2 target as a platform whose code never executes on the build host.
 */
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public class PSP2RuntimePlatform : RuntimePlatform
    {
        public override string Name => "PSP2";
        public override bool ExecutesOnHostMachine => false;
    }
}
