/*
 * Reads the settings file, fills in any empty assembly lists by following dependencies from the
 * converter tool, the linker inputs and the linker tool, picks the linker's descriptor directories
 * from the runtime and rule set strings, writes the settings back, and runs the build tool.
 * Everything flows through one settings object. It is read first, changed by each step in order,
 * and serialized before the build tool starts. Each collection step runs only when its list is
 * empty, so lists already present in the settings file are kept as read. The build tool's exit
 * code becomes this process's exit code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using NiceIO;
using Unity.IL2CPP.BeeSettings;
using Unity.IL2CPP.Common;
using Unity.IL2CPP.Common.Profiles;
using Unity.Linker;

namespace Unity.IL2CPP.BeeBuilder
{
    class Program
    {
        static int Main(string[] args)
        {
            string settingsFilePath = "bee_settings.json";
            // Read settings file
            var allSettings = BeeSettingsAll.Deserialize(settingsFilePath);

            // These directories resolve the dependencies of the tool assemblies themselves. The
            // linker inputs use their own search directories.
            var profileFacadeSearchDirectories = new[]
            {
                CommonPaths.Il2CppBuild.Deploy.NetFramework,
                Profile.UnityJit.ProfilePath,
                Profile.UnityJit.ProfilePath.Combine("Facades")
            };

            // Collect Il2Cpp assemblies
            if (!allSettings.Il2Cpp.Disabled)
            {
                var il2cppTool = new NPath(allSettings.Il2Cpp.ToolPath);

                // Collect assemblies if they are not specified by a previous invocation to avoid processing the same assemblies more than once
                if (allSettings.Il2Cpp.Il2CppAssemblyWithDeps.Count == 0)
                {
                    // Only the file names of the collected modules are kept, so nothing loaded is
                    // used after the loader is disposed.
                    using (var il2cppAssemblyLoader = new AssemblyLoader(profileFacadeSearchDirectories, false, true, ReadingMode.Deferred))
                    {
                        var il2cppAssemblies = AssemblyCollector.CollectAssembliesToConvert(new[] { il2cppTool }, il2cppAssemblyLoader,
                            new AssemblyDependenciesComponent());

                        allSettings.Il2Cpp.Il2CppAssemblyWithDeps = new List<string>(il2cppAssemblies.Select(a => a.MainModule.FileName));
                    }
                }
            }

            // Collect Unity Linker assemblies
            var searchDirectories = allSettings.UnityLinker.SearchDirectories.Select(d => new NPath(d));

            // Profile search directories are appended only when this flag is set and a profile is
            // named. With a null profile the configured directories are used alone.
            if (allSettings.UnityLinker.IncludeProfileSearchDirs)
            {
                var profile = allSettings.UnityLinker.Profile;

                if (profile != null)
                {
                    var compileTimeProfile = Profile.GetCompileTimeProfile(profile);
                    searchDirectories = searchDirectories.Concat(compileTimeProfile.SearchDirectories);
                }
            }

            var linkerInputAssemblyPaths = new List<NPath>();

            // Explicit input paths come first, followed by the managed assembly files found in
            // each include directory.
            linkerInputAssemblyPaths.AddRange(allSettings.UnityLinker.InputAssemblies.Select(a => new NPath(a)));

            foreach (var inputDir in allSettings.UnityLinker.IncludeDirectories.Select(d => d.ToNPath()))
            {
                foreach (var assembly in inputDir.ManagedAssemblyFiles(false))
                    linkerInputAssemblyPaths.Add(assembly);
            }

            // This collection runs even when the linker is disabled. Distinct drops a path that
            // appears twice, for example an assembly that is both listed as an input and found in
            // an include directory.
            if (allSettings.UnityLinker.InputAssembliesWithDeps.Count == 0)
            {
                using (var linkerAssemblyLoader = new AssemblyLoader(searchDirectories, false, true, ReadingMode.Deferred))
                {
                    var inputs = AssemblyCollector.CollectAssembliesToConvert(linkerInputAssemblyPaths.Distinct().ToArray(), linkerAssemblyLoader, new AssemblyDependenciesComponent());
                    allSettings.UnityLinker.InputAssembliesWithDeps = new List<string>(inputs.Select(a => a.MainModule.FileName));
                }
            }

            if (!allSettings.UnityLinker.Disabled)
            {
                // The linker tool's own dependencies are resolved against the profile and facade
                // directories, not the linker's search directories.
                if (allSettings.UnityLinker.LinkerAssemblyWithDeps.Count == 0)
                {
                    var linkerTool = new NPath(allSettings.UnityLinker.ToolPath);
                    using (var linkerAssemblyLoader = new AssemblyLoader(profileFacadeSearchDirectories, false, true, ReadingMode.Deferred))
                    {
                        var linkerAssemblies = AssemblyCollector.CollectAssembliesToConvert(new[] { linkerTool }, linkerAssemblyLoader, new AssemblyDependenciesComponent());

                        allSettings.UnityLinker.LinkerAssemblyWithDeps = new List<string>(linkerAssemblies.Select(a => a.MainModule.FileName));
                    }
                }

                var profile = allSettings.UnityLinker.Profile;

                // tiny doesn't use the UnityLinker for stripping
                if (profile != Profile.UnityTiny.Name)
                {
                    DotnetRuntime runtime;
                    // ToLower makes the match case-insensitive, so "IL2CPP" and "Mono" both match.
                    // Any other value throws, which ends the run before the settings are saved.
                    var runtimeString = allSettings.UnityLinker.Runtime.ToLower();
                    switch (runtimeString)
                    {
                        case "il2cpp":
                            runtime = DotnetRuntime.IL2CPP;
                            break;
                        case "mono":
                            runtime = DotnetRuntime.Mono;
                            break;
                        default:
                            throw new Exception($"error: unrecognized runtime string '{runtimeString}'");
                    }

                    RuleSet ruleSet;
                    // The setting "experimental" selects the experimental aggressive rule set, not
                    // a separate mode.
                    var ruleSetString = allSettings.UnityLinker.RuleSet.ToLower();
                    switch (ruleSetString)
                    {
                        case "aggressive":
                            ruleSet = RuleSet.AggressiveLink;
                            break;
                        case "experimental":
                            ruleSet = RuleSet.AggressiveLinkExperimental;
                            break;
                        case "conservative":
                            ruleSet = RuleSet.ConservativeLink;
                            break;
                        default:
                            throw new Exception($"error: unrecognized rule set string '{ruleSetString}'");
                    }

                    // Descriptor directories come from the runtime profile, while the search
                    // directories above use the compile-time profile of the same name.
                    var runtimeProfile = Profile.GetRuntimeProfile(allSettings.UnityLinker.Profile);

                    // This replaces any prior list. When the linker is disabled or the profile is
                    // tiny, the list from the settings file is left as it was.
                    allSettings.UnityLinker.DescriptorDirectories = new List<string>(DescriptorDirectoryUtils.DirectoriesFor(runtimeProfile, runtime, ruleSet).Select(p => p.ToString()));
                }
            }

            // Serialize all settings
            allSettings.Serialize((string)NPath.CurrentDirectory);

            // With no managed CLI set, bee.exe runs directly. Otherwise the CLI is the executable
            // and bee.exe is passed as its argument.
            var bootstrap = string.IsNullOrEmpty(allSettings.BuilderManagedCli)
                ? new Shell.ExecuteArgs { Executable = "bee.exe" }
                : new Shell.ExecuteArgs { Executable = allSettings.BuilderManagedCli, Arguments = "bee.exe" };

            ConsoleOutput.Info.WriteLine("Invoking Bee:");
            ConsoleOutput.Info.WriteLine(bootstrap.Summary);
            var result = Shell.Execute(bootstrap, Shell.ConsoleOutputController.Instance);
            // Captured stdout and stderr are repeated to the error stream only on a nonzero exit,
            // and only when they are not blank.
            if (result.ExitCode != 0)
            {
                if (!string.IsNullOrWhiteSpace(result.StdOut))
                    ConsoleOutput.Error.WriteLine(result.StdOut);
                if (!string.IsNullOrWhiteSpace(result.StdErr))
                    ConsoleOutput.Error.WriteLine(result.StdErr);
            }

            // The exit code is passed through unchanged, so 0 from the build tool means 0 from
            // this process.
            return result.ExitCode;
        }
    }
}
