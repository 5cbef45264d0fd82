/*
 * Describes the XboxOne target, which runs off the build host, supports COM and counts as Windows.
 */
namespace Unity.IL2CPP.Common
{
    public class XboxOneRuntimePlatform : RuntimePlatform
    {
        public override string Name => "XboxOne";
        public override bool ExecutesOnHostMachine => false;
        public override bool SupportsCom => true;
        public override bool IsWindows => true;
    }
}
