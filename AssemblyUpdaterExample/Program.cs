/*
 * Does the updater host's part for MemberReferenceReplacer: it loads this example's own assembly,
 * configures two rules (Greeter.Hello renamed to Greeter.Welcome, and the instance call
 * Greeter.Version moved to the static GreeterInfo.Version), runs the step, and saves the result
 * as AssemblyUpdaterExample.updated.dll. The step's log shows each call it rewrote, and the same
 * call is then run from the original and from the saved assembly.
 */
using System;
using System.IO;
using System.Runtime.Loader;
using APIUpdater.Framework;
using APIUpdater.Framework.Configuration;
using APIUpdater.Framework.Log;
using AssemblyUpdater.Steps;
using Mono.Cecil;

namespace AssemblyUpdaterExample
{
    public class Greeter
    {
        public string Hello() => "Hello";
        public string Welcome() => "Welcome";
        public string Version() => "Greeter.Version";
    }

    public static class GreeterInfo
    {
        public static string Version() => "GreeterInfo.Version";
    }

    public static class Caller
    {
        public static string Run()
        {
            var greeter = new Greeter();
            return greeter.Hello() + ", " + greeter.Version();
        }
    }

    class ConsoleListener : IUpdaterListener
    {
        public void Log(LogLevel level, string format, params object[] args)
        {
            Console.WriteLine(level + ": " + string.Format(format, args));
        }
    }

    static class Program
    {
        static void Main()
        {
            var path = typeof(Program).Assembly.Location;
            var updatedPath = Path.ChangeExtension(path, ".updated.dll");
            var greeter = new TypeReferenceSpec(null, "AssemblyUpdaterExample", "Greeter");
            var anyType = new TypeReferenceSpec(null, null, "*");
            var configuration = new UpdaterConfiguration();
            configuration.MemberReferencesToReplace.Add(new MemberReferenceReplacementConfig
            {
                Source = new MemberReferenceSpec(greeter, "Hello", anyType, true, null),
                Target = new MemberReferenceSpec(greeter, "Welcome", anyType, true, null)
            });
            configuration.MemberReferencesToReplace.Add(new MemberReferenceReplacementConfig
            {
                Source = new MemberReferenceSpec(greeter, "Version", anyType, true, null),
                Target = new MemberReferenceSpec(new TypeReferenceSpec(null, "AssemblyUpdaterExample", "GreeterInfo"), "Version", anyType, true, null)
            });

            using (var assembly = AssemblyDefinition.ReadAssembly(path))
            {
                new MemberReferenceReplacer().Execute(new UpdateContext { Assembly = assembly, Configuration = configuration, Listener = new ConsoleListener() });
                assembly.Write(updatedPath);
            }

            var updated = new AssemblyLoadContext("updated").LoadFromAssemblyPath(updatedPath);
            Console.WriteLine("Before: " + Caller.Run());
            Console.WriteLine("After:  " + updated.GetType("AssemblyUpdaterExample.Caller").GetMethod("Run").Invoke(null, null));
        }
    }
}
