/*
 * Describes the PS4 target as a platform whose code never executes on the build host.
 */
namespace Unity.IL2CPP.Common
{
    public class PS4RuntimePlatform : RuntimePlatform
    {
        public override string Name => "PS4";
        public override bool ExecutesOnHostMachine => false;
    }
}
