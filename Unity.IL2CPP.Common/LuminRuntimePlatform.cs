/*
 * Describes the Lumin target as a platform whose code never executes on the build host.
 */
namespace Unity.IL2CPP.Common
{
    public class LuminRuntimePlatform : RuntimePlatform
    {
        public override string Name => "Lumin";
        public override bool ExecutesOnHostMachine => false;
    }
}
