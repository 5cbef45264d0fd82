/*
 * Describes the iOS target as a platform whose code never executes on the build host.
 */
namespace Unity.IL2CPP.Common
{
    public class iOSRuntimePlatform : RuntimePlatform
    {
        public override string Name => "iOS";
        public override bool ExecutesOnHostMachine => false;
    }
}
