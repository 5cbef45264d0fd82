/*
 * Checks how profiles are looked up by name and by type, and which folders, defines and reference
 * files they report. The checks run against the temporary root that TestSetup points IL2CPP_ROOT
 * at before any test runs. The tests put empty files under TestSetup.MonoProfiles and then assert
 * which of those files the profiles list, find or leave out.
 */
using System;
using System.IO;
using System.Linq;
using NiceIO;
using Unity.IL2CPP.Common;
using Unity.IL2CPP.Common.Profiles;
using Xunit;

namespace Tests
{
    public class ProfileTests
    {
        [Fact]
        public void EveryProfileIsFoundByItsNameInAnyCase()
        {
            // Upper-casing each Name before the lookup shows that name lookup ignores case.
            var all = new CompileTimeProfile[] { Profile.Net45, Profile.UnityJit, Profile.UnityAot, Profile.UnityTiny, Profile.Net471Api, Profile.Netstandard10, Profile.Netstandard16, Profile.Netstandard20, Profile.TinyStandard, Profile.Empty };
            foreach (var profile in all)
                Assert.Equal(profile, Profile.GetCompileTimeProfile(profile.Name.ToUpper()));

            Assert.IsType<UnityTinyProfile>(Profile.GetRuntimeProfile(Profile.UnityTiny.Name));
            Assert.Equal(Profile.Net45, Profile.GetRuntimeProfile("net45"));
            // Lookup by type must give a profile equal to the static instance.
            Assert.Equal(Profile.UnityJit, Profile.GetProfile(typeof(UnityJitProfile)));
            // It must not be that same instance, so the equality above is by value, not by
            // reference.
            Assert.NotSame(Profile.UnityJit, Profile.GetProfile(typeof(UnityJitProfile)));
        }

        [Fact]
        public void LookupErrorsNameTheProblem()
        {
            // Assert.Throws matches the exact type, so an empty name must raise
            // ArgumentNullException and not plain ArgumentException.
            Assert.Throws<ArgumentNullException>(() => Profile.GetCompileTimeProfile(""));
            // Net471Api is not accepted by the runtime lookup, and the error message must contain
            // the name "unitytiny".
            var error = Assert.Throws<ArgumentException>(() => Profile.GetRuntimeProfile("Net471Api"));
            Assert.Contains("unitytiny", error.Message);
            Assert.Throws<ArgumentException>(() => Profile.GetCompileTimeProfile("net20"));
            // Asking for a runtime profile by the type of a non-runtime profile fails with a cast
            // error.
            Assert.Throws<InvalidCastException>(() => Profile.GetRuntimeProfile(typeof(EmptyApiProfile)));
        }

        [Fact]
        public void AProfileNamesItsFoldersDefinesAndMonoPath()
        {
            var aot = Path.Combine(TestSetup.MonoProfiles, "unityaot");
            // The search directories are the profile folder first, then its Facades subfolder.
            Assert.Equal(new[] { aot, Path.Combine(aot, "Facades") }, Profile.UnityAot.SearchDirectories.Select(d => d.ToString()));
            // GenerateMonoPathValue joins those directories with ':', giving
            // ".../unityaot:.../unityaot/Facades".
            Assert.Equal(aot + ":" + Path.Combine(aot, "Facades"), Profile.UnityAot.GenerateMonoPathValue());
            Assert.Equal(new[] { "NET45", "UNITY_AOT" }, Profile.UnityAot.AdditionalManagedDefines);
            // The C++ defines use NET_4_0 where the managed defines use NET45.
            Assert.Equal(new[] { "NET_4_0", "UNITY_AOT" }, Profile.UnityAot.AdditionalCppDefines);
            Assert.Empty(Profile.UnityAot.AdditionalSystemCoreDllDependencies);
            Assert.Empty(Profile.Empty.SearchDirectories);
            Assert.Equal("", Profile.Empty.GenerateMonoPathValue());
            Assert.Equal("netstandard20", Profile.Netstandard20.FileNameFriendlyName());
            Assert.Equal("netstandard1.3", Profile.Netstandard13.Name);
            Assert.Empty(Profile.Netstandard13.SearchDirectories);
            // Only reading the property throws, so the call sits inside a lambda.
            Assert.Throws<NotSupportedException>(() => Profile.Netstandard13.CompatibilityReferencesForNetFx);
            Assert.Same(MonoInstall.BleedingEdge, MonoInstall.InstallFor(Profile.UnityJit));
        }

        [Fact]
        public void ReferencesComeFromTheProfileFolders()
        {
            var jit = Path.Combine(TestSetup.MonoProfiles, "unityjit");
            TestSetup.CreateFiles(jit, "mscorlib.dll", "System.Xml.dll", "Mono.Security.dll");
            TestSetup.CreateFiles(Path.Combine(jit, "Facades"), "netstandard.dll", "System.Xml.dll");
            // Mono.Security.dll and the netstandard.dll facade are left out, and System.Xml.dll
            // counts once although it is in both folders. The ordinal sort puts "System.Xml.dll"
            // first because 'S' (0x53) sorts before 'm' (0x6D).
            Assert.Equal(new[] { "System.Xml.dll", "mscorlib.dll" }, Profile.UnityJit.AllReferences.Select(r => r.FileName).OrderBy(n => n, StringComparer.Ordinal));
            // The copy in the profile folder wins over the one in Facades.
            Assert.Equal(Path.Combine(jit, "System.Xml.dll"), Profile.UnityJit.FindAssemblyInSearchDirectories("System.Xml.dll").ToString());
            // ContainsFile also sees files in Facades.
            Assert.True(Profile.UnityJit.ContainsFile("netstandard.dll"));
            Assert.False(Profile.UnityJit.ContainsFile("System.Data.dll"));

            TestSetup.CreateFiles(Path.Combine(TestSetup.MonoProfiles, "4.7.1-api"), "System.Data.dll", "system.xml.dll", "Other.dll");
            // The lower-case system.xml.dll and Other.dll are not reported.
            Assert.Equal(new[] { "System.Data.dll" }, Profile.Net471Api.AllReferences.Select(r => r.FileName));

            var tinyRoot = TestSetup.NewFolder();
            var tiny = new TinyStandardProfile(new NPath(tinyRoot));
            // Available stays false until TinyStandard/netstandard.dll exists under the given
            // root.
            Assert.False(tiny.Available);
            TestSetup.CreateFiles(Path.Combine(tinyRoot, "TinyStandard"), "netstandard.dll");
            Assert.True(tiny.Available);
            Assert.Equal(new[] { Path.Combine(tinyRoot, "TinyStandard", "netstandard.dll") }, tiny.DefaultReferences.Select(r => r.ToString()));
            // The assembly is listed in DefaultReferences but is still not found by the
            // search-directory lookup.
            Assert.Null(tiny.FindAssemblyInSearchDirectories("netstandard.dll"));
            Assert.Equal(Path.Combine(TestSetup.Root, "build", "profiles", "TinyStandard"), Profile.TinyStandard.ProfilePath.ToString());
        }
    }
}
