/*
 * Checks the shared IL2CPP helpers on the test host. It covers where build, toolchain and
 * dependency paths resolve, how architectures compare, when console output is muted, how temporary
 * files are cleaned up, runtime platform flags and Mono helpers. Expected paths are built from
 * TestSetup.Root and TestSetup.Dependencies, and several expectations assume a 64-bit Linux host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NiceIO;
using Unity.IL2CPP.Common;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        static string InDependencies(string path) => Path.Combine(TestSetup.Dependencies, path);

        [Fact]
        public void BuildDirectoryLaysOutItsFoldersUnderTheRoot()
        {
            // The root /r/build need not exist, since these checks compare path strings only.
            var build = new BuildDirectory(new NPath("/r/build"));
            Assert.Equal("/r/build/deploy/net471", build.Deploy.NetFramework.ToString());
            Assert.Equal("/r/build/tests/net471", build.Tests.DefaultTarget.ToString());
            Assert.Equal("/r/build/tests/BCLExtensions/net471", build.Tests.BCLExtensions.ToString());
            Assert.Equal("/r/build/tools/net471", build.Tools.DefaultTarget.ToString());
            Assert.Equal("/r/build/lib/netstandard2.0", build.Libraries.DefaultTarget.ToString());
            Assert.Equal("/r/build/profiles", build.Profiles.ToString());
            // The default build folder sits under the test root, and CommonPaths hands out that
            // same instance.
            Assert.Equal(Path.Combine(TestSetup.Root, "build"), CommonPaths.Il2CppBuild.Root.ToString());
            Assert.Same(BuildDirectory.Default, CommonPaths.Il2CppBuild);
        }

        [Fact]
        public void ToolChainsResolveInTheDependenciesFolderForThisHost()
        {
            // The linux-x64 dependency folders and the Ubuntu sysroot are expected on this host.
            Assert.Equal(InDependencies("ubuntu16_04-clang/x86_64-ubuntu16.04-linux-gnu/sysroot/usr/bin"), ToolChains.Linux.ToolPath.ToString());
            Assert.Equal(InDependencies("builds"), ToolChains.Windows.Root.ToString());
            Assert.Equal(InDependencies("emscripten-il2cpp-linux-x64/Emscripten/builds"), ToolChains.EmscriptenSdkCurrent.Root.ToString());
            Assert.Equal(InDependencies("mlsdk/builds-linux.zip"), ToolChains.Lumin.BuildsZip.ToString());
            Assert.Equal(InDependencies("node-linux-x64/bin/node"), ToolChains.NodeJsCurrent.NodeExecutable.ToString());
            Assert.Equal(InDependencies("android-ndk-linux"), ToolChains.Android.AndroidNDKDirectory.ToString());
            // Firefox has no toolchain for this host, so reading it throws.
            Assert.Throws<NotSupportedException>(() => ToolChains.FirefoxCurrent);
            // A fresh LinuxDependenciesToolChain equals the shared one under ==, so equality does
            // not rest on reference identity.
            Assert.True(new ToolChains.LinuxDependenciesToolChain() == ToolChains.Linux);
            Assert.False(ToolChains.Linux.Equals(ToolChains.OSX));
            ToolChains.Linux.AssertReadyToUse();
        }

        [Fact]
        public void SevenZipUnitTestPlusPlusAndXboxOnePathsFollowTheSourceTree()
        {
            Assert.False(UnitySourceCode.Available);
            Assert.Equal(InDependencies("7za-linux-x64/7za"), SevenZip.Path.ToString());
            Assert.False(SevenZip.Available);
            Assert.Equal(InDependencies("UnitTest++"), UnitTestPlusPlusInstall.Current.Path.ToString());
            Assert.Equal(Path.Combine(TestSetup.Root, "external/xboxone/plugin/il2cpp-xboxone.csproj"), XboxOnePaths.PluginProjectPath.ToString());
        }

        [Fact]
        public void ArchitecturesAreChosenByPointerSizeAndEqualByType()
        {
            // The test process is expected to be 64-bit, and Create by type yields an instance
            // equal to the best architecture.
            Assert.IsType<x64Architecture>(Architecture.OfCurrentProcess);
            Assert.True(Architecture.BestThisMachineCanRun == Architecture.Create(typeof(x64Architecture)));
            Assert.True(new x86Architecture() != new x64Architecture());
            // == accepts null on either side, and two ARM64Architecture objects compare and hash
            // alike, so the set keeps one.
            Assert.False(new x86Architecture() == null);
            Assert.True((Architecture)null == null);
            Assert.Single(new HashSet<Architecture> { new ARM64Architecture(), new ARM64Architecture() });
            // A type that is not an Architecture throws InvalidCastException instead of returning
            // null.
            Assert.Throws<InvalidCastException>(() => Architecture.Create(typeof(object)));
        }

        [Fact]
        public void InfoIsSilentUnderTheTestRunner()
        {
            // Console.Out is swapped for a writer so both channels can be checked, and it is put
            // back in finally even when an assert fails.
            var original = Console.Out;
            var captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                // With the variable set, Info writes go to TextWriter.Null while Error still
                // reaches Console.Out.
                Environment.SetEnvironmentVariable("IL2CPP_TEST_RUNNING_UNDER_TEST_RUNNER", "1");
                ConsoleOutput.Info.WriteLine("hidden");
                ConsoleOutput.Error.WriteLine("error");
                Assert.Same(TextWriter.Null, ConsoleOutput.Info.Stdout);
                // Clearing the variable makes Info write again with format arguments applied, so
                // the variable is read on each write rather than once.
                Environment.SetEnvironmentVariable("IL2CPP_TEST_RUNNING_UNDER_TEST_RUNNER", null);
                ConsoleOutput.Info.WriteLine("shown {0}", 1);
            }
            finally
            {
                Console.SetOut(original);
            }

            Assert.Equal("error" + Environment.NewLine + "shown 1" + Environment.NewLine, captured.ToString());
        }

        [Fact]
        public void TempFilesAndFoldersAreCleanedOnDispose()
        {
            NPath file;
            using (var temp = TempFile.CreateRandom())
            {
                // CreateFile makes the empty file, which must sit directly in the IL2CPP temporary
                // root and be gone after Dispose.
                file = temp.Path.CreateFile();
                Assert.Equal(TempDir.Il2CppTemporaryDirectoryRoot, file.Parent);
            }
            Assert.False(file.Exists());

            var name = "test-" + Guid.NewGuid();
            // A named TempDir removes its files on Dispose but keeps its folder.
            using (var context = TempDir.Empty(name))
                file = context.CreateRandomFile();
            Assert.False(file.Exists());
            Assert.True(file.Parent.Exists());

            // noClean keeps the file, and that same file's folder is what deleteRootDirectory must
            // remove below.
            using (var context = TempDir.Empty(name, noClean: true))
                file = context.CreateRandomFile();
            Assert.True(file.Exists());

            using (TempDir.Empty(name, deleteRootDirectory: true))
            {
            }
            Assert.False(file.Parent.Exists());
        }

        [Fact]
        public void RuntimePlatformsSayWhereTheirCodeRuns()
        {
            // Android runs off the host; Windows games run on it with COM; Xbox One is Windows
            // with COM but off the host; the unsupported platform runs on the host only.
            var android = new AndroidRuntimePlatform();
            Assert.False(android.ExecutesOnHostMachine || android.SupportsCom || android.IsWindows);
            var games = new WindowsGamesRuntimePlatform();
            Assert.True(games.ExecutesOnHostMachine && games.SupportsCom && games.IsWindows);
            var xbox = new XboxOneRuntimePlatform();
            Assert.True(!xbox.ExecutesOnHostMachine && xbox.SupportsCom && xbox.IsWindows);
            var unsupported = new UnsupportedRuntimePlatform();
            Assert.Equal("Unsupported", unsupported.Name);
            Assert.True(unsupported.ExecutesOnHostMachine && !unsupported.SupportsCom && !unsupported.IsWindows);
        }

        [Fact]
        public void MonoInstallHelpersFollowTheHost()
        {
            // ':' is the Unix path separator, and asking for arch arguments on this host throws.
            Assert.Equal(":", MonoInstall.MonoPathSeparator);
            Assert.Throws<InvalidOperationException>(() => MonoInstall.ArgumentsForArchCommand("mono", true));
        }
    }
}
