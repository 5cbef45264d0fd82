/*
 * Describes the Android target as a platform whose code never executes on the build host.
 */
namespace Unity.IL2CPP.Common
{
    public class AndroidRuntimePlatform : RuntimePlatform
    {
        public override string Name => "Android";
        public override bool ExecutesOnHostMachine => false;
    }
}
