/*
 * Runs Unity.IL2CPP.BeeBuilder.dll as a separate dotnet process on a bee_settings.json written
 * into a fresh folder, then loads the saved file back to see what the builder filled in. Each test
 * writes small assemblies with Cecil under a fake IL2CPP root. Run points IL2CPP_ROOT and
 * UNITY_LINKER_DESCRIPTORS into that folder and puts the test output folder first on PATH, so the
 * bee found there runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Mono.Cecil;
using Unity.IL2CPP.BeeSettings;
using Xunit;

namespace Tests
{
    public class BeeBuilderTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test asks TestSetup.NewFolder for a
        /// folder of its own.
        /// </summary>
        readonly string _folder = TestSetup.NewFolder();

        /// <summary>
        /// For example, Deploy("Tool.dll") is &lt;folder&gt;/root/build/deploy/net471/Tool.dll,
        /// inside the root that IL2CPP_ROOT names in Run.
        /// </summary>
        string Deploy(string name) => Path.Combine(_folder, "root", "build", "deploy", "net471", name);

        /// <summary>
        /// Writes an empty DLL whose assembly name is its file name without extension and which
        /// references each given name, so the builder can follow dependencies by name.
        /// </summary>
        static void WriteAssembly(string path, params string[] references)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var name = Path.GetFileNameWithoutExtension(path);
            using (var assembly = AssemblyDefinition.CreateAssembly(new AssemblyNameDefinition(name, new Version(1, 0)), name, ModuleKind.Dll))
            {
                foreach (var reference in references)
                    assembly.MainModule.AssemblyReferences.Add(new AssemblyNameReference(reference, new Version(1, 0)));
                assembly.Write(path);
            }
        }

        (int ExitCode, string StdOut, string StdErr) Run(BeeSettingsAll settings)
        {
            settings.Serialize(_folder);
            var startInfo = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Unity.IL2CPP.BeeBuilder.dll"))
            {
                WorkingDirectory = _folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // The test output folder goes first so the bee next to the builder is found by name
            // before any other.
            startInfo.Environment["PATH"] = AppContext.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            startInfo.Environment["IL2CPP_ROOT"] = Path.Combine(_folder, "root");
            startInfo.Environment["UNITY_LINKER_DESCRIPTORS"] = Path.Combine(_folder, "descriptors");
            using (var process = Process.Start(startInfo))
            {
                // Stdout is drained asynchronously while stderr is read to the end, so neither
                // pipe can fill and stall the child; WaitForExit then makes ExitCode readable.
                var stdout = process.StandardOutput.ReadToEndAsync();
                var stderr = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, stdout.Result, stderr);
            }
        }

        BeeSettingsAll Saved() => BeeSettingsAll.Deserialize(Path.Combine(_folder, "bee_settings.json"));

        [Fact]
        public void CollectsAssembliesPicksDescriptorsSavesAndRunsBee()
        {
            // Tool.dll references ToolDep, so the IL2CPP list is expected to hold both files.
            WriteAssembly(Deploy("Tool.dll"), "ToolDep");
            WriteAssembly(Deploy("ToolDep.dll"));
            WriteAssembly(Deploy("Linker.dll"));
            WriteAssembly(Path.Combine(_folder, "in", "Input.dll"), "Lib");
            WriteAssembly(Path.Combine(_folder, "lib", "Lib.dll"));
            // Plain text in an include directory: the expected inputs leave it out, so files that
            // do not load as assemblies are skipped.
            File.WriteAllText(Path.Combine(_folder, "in", "native.dll"), "not an assembly");
            var settings = new BeeSettingsAll();
            settings.Il2Cpp.ToolPath = Deploy("Tool.dll");
            settings.UnityLinker.ToolPath = Deploy("Linker.dll");
            // unityaot and IL2CPP become the lower-case descriptor folders, and the rule set
            // "experimental" is expected to map to aggressivelinkexperimental.
            settings.UnityLinker.Arguments.AddRange(new[] { "--assembly=in/Input.dll", "--include-directory=in", "--search-directory=lib", "--dotnetprofile=unityaot", "--dotnetruntime=IL2CPP", "--rule-set=experimental" });

            var result = Run(settings);

            Assert.Equal(0, result.ExitCode);
            // Input.dll is named both by --assembly and by the include directory yet counted once;
            // Lib.dll is added through its reference, found in the search directory.
            Assert.Contains("bee: InputAssembliesWithDeps: 2", result.StdOut);
            var saved = Saved();
            Assert.Equal(new[] { Deploy("Tool.dll"), Deploy("ToolDep.dll") }, saved.Il2Cpp.Il2CppAssemblyWithDeps);
            // Inputs keep the relative forward-slash form they were given in, while the tool lists
            // hold full deploy paths.
            Assert.Equal(new[] { "in/Input.dll", "lib/Lib.dll" }, saved.UnityLinker.InputAssembliesWithDeps);
            Assert.Equal(new[] { Deploy("Linker.dll") }, saved.UnityLinker.LinkerAssemblyWithDeps);
            Assert.Equal(new[] { Path.Combine(_folder, "descriptors", "unityaot", "il2cpp", "aggressivelinkexperimental") }, saved.UnityLinker.DescriptorDirectories);
        }

        [Theory]
        [InlineData("jvm", "aggressive", "error: unrecognized runtime string 'jvm'")]
        [InlineData("Mono", "fast", "error: unrecognized rule set string 'fast'")]
        public void UnknownRuntimeOrRuleSetEndsTheRunBeforeSaving(string runtime, string ruleSet, string error)
        {
            var settings = new BeeSettingsAll();
            settings.Il2Cpp.Disabled = true;
            settings.UnityLinker.LinkerAssemblyWithDeps.Add("Linker.dll");
            settings.UnityLinker.Arguments.AddRange(new[] { "--dotnetprofile=UnityJit", "--dotnetruntime=" + runtime, "--rule-set=" + ruleSet });
            settings.Serialize(_folder);
            // A failed parse must leave the file exactly as it was before the run.
            var before = File.ReadAllText(Path.Combine(_folder, "bee_settings.json"));

            var result = Run(settings);

            Assert.NotEqual(0, result.ExitCode);
            Assert.Contains(error, result.StdErr);
            Assert.Equal(before, File.ReadAllText(Path.Combine(_folder, "bee_settings.json")));
        }

        [Fact]
        public void KeepsListsAlreadyGivenAndSkipsDescriptorsForTinyUnderAManagedCli()
        {
            // With "bash" as the managed CLI, the bee.exe script is run as bash's argument.
            var settings = new BeeSettingsAll { BuilderManagedCli = "bash" };
            settings.Il2Cpp.Il2CppAssemblyWithDeps.Add("kept.dll");
            settings.UnityLinker.InputAssembliesWithDeps.Add("kept-input.dll");
            settings.UnityLinker.LinkerAssemblyWithDeps.Add("kept-linker.dll");
            settings.UnityLinker.DescriptorDirectories.Add("kept-descriptors");
            // For UnityTiny, no descriptor folder is added, and every list given beforehand must
            // come back unchanged.
            settings.UnityLinker.Arguments.Add("--dotnetprofile=UnityTiny");

            var result = Run(settings);

            Assert.Equal(0, result.ExitCode);
            Assert.Contains("bee: Il2CppAssemblyWithDeps: 1", result.StdOut);
            var saved = Saved();
            Assert.Equal(new[] { "kept.dll" }, saved.Il2Cpp.Il2CppAssemblyWithDeps);
            Assert.Equal(new[] { "kept-input.dll" }, saved.UnityLinker.InputAssembliesWithDeps);
            Assert.Equal(new[] { "kept-linker.dll" }, saved.UnityLinker.LinkerAssemblyWithDeps);
            Assert.Equal(new[] { "kept-descriptors" }, saved.UnityLinker.DescriptorDirectories);
        }

        [Fact]
        public void CollectsLinkerInputsFromProfileFoldersEvenWhenDisabledAndPassesTheExitCodeOn()
        {
            WriteAssembly(Path.Combine(_folder, "in", "Input.dll"), "Lib");
            // Lib.dll sits only in the MonoBleedingEdge unityaot profile folder, so only
            // --include-profile-search-dirs can find it.
            var profileLib = Path.Combine(_folder, "root", "dependencies", "MonoBleedingEdge", "lib", "mono", "unityaot", "Lib.dll");
            WriteAssembly(profileLib);
            // The "false" command exits 1, and the builder is expected to return that same code.
            var settings = new BeeSettingsAll { BuilderManagedCli = "false" };
            settings.Il2Cpp.Disabled = true;
            settings.UnityLinker.Disabled = true;
            settings.UnityLinker.Arguments.AddRange(new[] { "--include-directory=in", "--include-profile-search-dirs", "--dotnetprofile=UnityAot" });

            var result = Run(settings);

            Assert.Equal(1, result.ExitCode);
            var saved = Saved();
            // Inputs are still collected with both parts disabled; a profile-folder hit is saved
            // as a full path.
            Assert.Equal(new[] { "in/Input.dll", profileLib }, saved.UnityLinker.InputAssembliesWithDeps);
            Assert.Empty(saved.UnityLinker.LinkerAssemblyWithDeps);
            Assert.Empty(saved.UnityLinker.DescriptorDirectories);
        }
    }
}
