/*
 * Describes the Switch target as a platform whose code never executes on the build host.
 */
using NiceIO;

namespace Unity.IL2CPP.Common
{
    public class SwitchRuntimePlatform : RuntimePlatform
    {
        public override string Name => "Switch";
        public override bool ExecutesOnHostMachine => false;
    }
}
