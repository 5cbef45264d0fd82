/*
 * Describes the WindowsGames target, which runs on the build host itself, supports COM and counts
 * as Windows.
 */
namespace Unity.IL2CPP.Common
{
    public class WindowsGamesRuntimePlatform : RuntimePlatform
    {
        public override string Name => "WindowsGames";
        public override bool ExecutesOnHostMachine => true;
        public override bool SupportsCom => true;
        public override bool IsWindows => true;
    }
}
