/*
 * Checks BeeSettingsAll and its two part settings without starting any process. It covers the
 * round trip through bee_settings.json and the read-only views that pick values out of each part's
 * raw Arguments list. The views are not written to the JSON, so a loaded object answers them again
 * from its restored arguments.
 */
using System.IO;
using Unity.IL2CPP.BeeSettings;
using Xunit;

namespace Tests
{
    public class BeeSettingsTests
    {
        [Fact]
        public void SettingsRoundTripThroughJsonWithoutTheirViews()
        {
            var folder = TestSetup.NewFolder();
            var settings = new BeeSettingsAll { BuilderManagedCli = "mono" };
            settings.Il2Cpp.Arguments.Add("--outputpath=out");
            // After the round trip, LibIl2Cpp is expected to be il2cpp/libil2cpp.
            settings.Il2Cpp.SetIl2CppRoot("il2cpp");
            settings.UnityLinker.InputAssembliesWithDeps.Add("a.dll");
            settings.UnityLinker.Disabled = true;

            var file = settings.Serialize(folder);

            Assert.Equal(Path.Combine(folder, "bee_settings.json"), file);
            // OutputPath is not saved as a field; after loading, it is read again from
            // --outputpath=out.
            Assert.DoesNotContain("OutputPath", File.ReadAllText(file));
            var loaded = BeeSettingsAll.Deserialize(file);
            Assert.Equal("mono", loaded.BuilderManagedCli);
            Assert.Equal("out", loaded.Il2Cpp.OutputPath);
            Assert.Equal(Path.Combine("il2cpp", "libil2cpp"), loaded.Il2Cpp.LibIl2Cpp);
            Assert.Equal(new[] { "a.dll" }, loaded.UnityLinker.InputAssembliesWithDeps);
            Assert.True(loaded.UnityLinker.Disabled);
            Assert.False(loaded.Il2Cpp.Disabled);
            // A missing file throws rather than loading as null.
            Assert.Throws<FileNotFoundException>(() => BeeSettingsAll.Deserialize(Path.Combine(folder, "missing.json")));
        }

        [Fact]
        public void Il2CppViewsReadTheirArguments()
        {
            var settings = new BeeSettingsIl2Cpp();
            // Quotes around C:/out are stripped, a single dash works like two, a bare word acts as
            // a flag, and both --directory values are kept in order.
            settings.Arguments.AddRange(new[] { "--outputpath=\"C:/out\"", "-generatedcppdir=gen", "compile-cpp", "--dotnetprofile=unityaot", "--directory=d1", "--assembly=a1", "--directory=d2" });

            Assert.Equal("C:/out", settings.OutputPath);
            Assert.Equal("gen", settings.GeneratedCppDir);
            Assert.True(settings.CompileCpp);
            Assert.Equal("unityaot", settings.DotNetProfile);
            Assert.Equal(new[] { "d1", "d2" }, settings.InputDirectories);
            Assert.Equal(new[] { "a1" }, settings.InputAssemblies);

            var other = new BeeSettingsIl2Cpp();
            // Only the bare compile-cpp word sets CompileCpp, so --compile-cpp=true reads as
            // false; an absent option reads as null.
            other.Arguments.Add("--compile-cpp=true");
            Assert.False(other.CompileCpp);
            Assert.Null(other.OutputPath);
        }

        [Fact]
        public void UnityLinkerViewsTakeLongAndShortForms()
        {
            var settings = new BeeSettingsUnityLinker();
            // When --o and --out both appear, OutputPath takes the first one; list views gather
            // short and long forms in the order given.
            settings.Arguments.AddRange(new[] { "--o=a", "--out=b", "-a=in1.dll", "--assembly=in2.dll", "--d=s1", "--search-directory=s2", "--include-directory=i", "--dotnetprofile=unityaot", "--dotnetruntime=il2cpp", "--rule-set=aggressive", "--include-profile-search-dirs", "--engine-modules-asset-file=e", "--editor-data-file=f" });

            Assert.Equal("a", settings.OutputPath);
            Assert.Equal(new[] { "in1.dll", "in2.dll" }, settings.InputAssemblies);
            Assert.Equal(new[] { "s1", "s2" }, settings.SearchDirectories);
            Assert.Equal(new[] { "i" }, settings.IncludeDirectories);
            Assert.Equal("unityaot", settings.Profile);
            Assert.Equal("il2cpp", settings.Runtime);
            Assert.Equal("aggressive", settings.RuleSet);
            Assert.True(settings.IncludeProfileSearchDirs);
            Assert.Equal("e", settings.EngineModulesAssetFile);
            Assert.Equal("f", settings.EditorDataFile);
        }

        [Fact]
        public void SortArgumentsMovesLinkXmlArgumentsToTheEndInOrder()
        {
            var settings = new BeeSettingsUnityLinker();
            settings.Arguments.AddRange(new[] { "--x=b.xml", "--out=o", "--include-link-xml=a.xml" });
            var previous = settings.Arguments;

            settings.SortArguments();

            // The two link-xml arguments end up last, with --include-link-xml=a.xml before
            // --x=b.xml.
            Assert.Equal(new[] { "--out=o", "--include-link-xml=a.xml", "--x=b.xml" }, settings.Arguments);
            // previous keeps the old order, so SortArguments assigns a new list instead of sorting
            // the old one in place.
            Assert.Equal(new[] { "--x=b.xml", "--out=o", "--include-link-xml=a.xml" }, previous);
            Assert.Equal(new[] { "a.xml", "b.xml" }, settings.LinkXmlFiles);
        }
    }
}
