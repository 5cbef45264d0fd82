/*
 * Stand-in for the bee.exe build tool, which is not rebuilt here. It reads bee_settings.json in the
 * current folder and prints how many entries each list holds, then exits 0. A missing file or one
 * that is not valid settings JSON ends it with exit code 1 and a message on stderr. The bee.exe
 * script beside it starts it, so it runs from PATH and as the argument of bash.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Unity.IL2CPP.BeeSettings;

namespace Bee
{
    static class Program
    {
        static int Main()
        {
            BeeSettingsAll settings;
            try
            {
                settings = BeeSettingsAll.Deserialize("bee_settings.json");
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
                Console.Error.WriteLine("bee: cannot read bee_settings.json: " + e.Message);
                return 1;
            }

            if (settings == null)
            {
                Console.Error.WriteLine("bee: bee_settings.json holds no settings");
                return 1;
            }

            Console.WriteLine("bee: Il2CppAssemblyWithDeps: " + settings.Il2Cpp.Il2CppAssemblyWithDeps.Count);
            Console.WriteLine("bee: InputAssembliesWithDeps: " + settings.UnityLinker.InputAssembliesWithDeps.Count);
            Console.WriteLine("bee: LinkerAssemblyWithDeps: " + settings.UnityLinker.LinkerAssemblyWithDeps.Count);
            Console.WriteLine("bee: DescriptorDirectories: " + settings.UnityLinker.DescriptorDirectories.Count);
            return 0;
        }
    }
}
