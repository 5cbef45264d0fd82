/*
 * Runs MemberReferenceReplacer with one replacement rule over Samples.dll and writes the result to
 * a temporary DLL. It then loads that DLL into a collectible AssemblyLoadContext and calls a
 * static method of Samples.Callers, whose return value shows which member the rewritten IL now
 * reaches. The test class is its own IUpdaterListener, collecting error messages for the tests to
 * check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using APIUpdater.Framework;
using APIUpdater.Framework.Configuration;
using APIUpdater.Framework.Log;
using AssemblyUpdater.Steps;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Xunit;

namespace Tests
{
    public class MemberReferenceReplacerTests : IUpdaterListener
    {
#pragma warning disable xUnit1013
        static readonly TypeReferenceSpec Widget = new TypeReferenceSpec(null, "Samples", "Widget");
        static readonly TypeReferenceSpec AnyType = new TypeReferenceSpec(null, null, "*");
        readonly List<string> _errors = new List<string>();
        string _output;

        public void Log(LogLevel level, string format, params object[] args)
        {
            // Only errors are kept, already formatted, so assertions can match their text.
            if (level == LogLevel.Error)
                _errors.Add(string.Format(format, args));
        }
#pragma warning restore xUnit1013

        /// <summary>
        /// Source and target both use Widget unless targetType is given, and the element type
        /// defaults to "*", which matches any type; isMethod false makes a property, event or field
        /// rule.
        /// </summary>
        static MemberReferenceReplacementConfig Rule(string source, string target, TypeReferenceSpec targetType = null, TypeReferenceSpec elementType = null, bool isMethod = true)
        {
            return new MemberReferenceReplacementConfig
            {
                Source = new MemberReferenceSpec(Widget, source, elementType ?? AnyType, isMethod, null),
                Target = new MemberReferenceSpec(targetType ?? Widget, target, elementType ?? AnyType, isMethod, null)
            };
        }

        static TypeReferenceSpec Runtime(string name) => new TypeReferenceSpec("System.Runtime", "System", name);

        object Run(MemberReferenceReplacementConfig rule, string caller, bool verifyMode = false)
        {
            var configuration = new UpdaterConfiguration();
            configuration.MemberReferencesToReplace.Add(rule);
            // A new file name for each run keeps an assembly loaded by an earlier run from
            // clashing with this one.
            _output = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dll");
            using (var assembly = AssemblyDefinition.ReadAssembly(Path.Combine(AppContext.BaseDirectory, "Samples.dll")))
            {
                new MemberReferenceReplacer().Execute(new UpdateContext { Assembly = assembly, Configuration = configuration, Listener = this, VerifyMode = verifyMode });
                assembly.Write(_output);
            }

            // A fresh collectible context keeps each rewritten Samples apart from the others and
            // from the default context.
            var updated = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(_output);
            return updated.GetType("Samples.Callers").GetMethod(caller).Invoke(null, null);
        }

        [Fact]
        public void RenamesACall()
        {
            Assert.Equal("new", Run(Rule("Name", "Title"), "CallName"));
        }

        [Fact]
        public void ReplacesAnInstanceCallWithAStaticOne()
        {
            // Retargeting to WidgetInfo turns the instance call into a static one, which the
            // sample reports as "static".
            Assert.Equal("static", Run(Rule("Version", "Version", new TypeReferenceSpec(null, "Samples", "WidgetInfo")), "CallVersion"));
        }

        [Fact]
        public void MatchesPropertyAndEventAccessorsByTheirRules()
        {
            // Property and event rules reach their accessors, get_Size and add_Changed, and their
            // element types must equal Int32 and EventHandler.
            Assert.Equal(4, Run(Rule("Size", "Length", elementType: Runtime("Int32"), isMethod: false), "ReadSize"));
            Assert.Equal(true, Run(Rule("Changed", "Updated", elementType: Runtime("EventHandler"), isMethod: false), "AddChanged"));
        }

        [Fact]
        public void RetargetsAField()
        {
            Assert.Equal(2, Run(Rule("OldField", "NewField", isMethod: false), "ReadOldField"));
        }

        [Fact]
        public void PopsTheResultOfANonVoidReplacementForAVoidCall()
        {
            var rule = Rule("Reset", "ResetAll");
            rule.Target = new MemberReferenceSpec(Widget, "ResetAll", Runtime("Int32"), true, null);
            // ResetAll returns Int32 where Reset is void, so the value must be popped to keep the
            // stack balanced; CallReset still returns 10.
            Assert.Equal(10, Run(rule, "CallReset"));
        }

        [Fact]
        public void ConvertsANumericReturnTypeBackToTheOriginal()
        {
            var rule = Rule("Count", "LongCount");
            rule.Target = new MemberReferenceSpec(Widget, "LongCount", Runtime("Int64"), true, null);
            Run(rule, "CallCount");

            using (var module = ModuleDefinition.ReadModule(_output))
            {
                // The written call whose name ends in Count must be followed by conv.i4, which
                // narrows LongCount's Int64 back to the Int32 the caller uses.
                var call = module.GetType("Samples.Callers").Methods.Single(m => m.Name == "CallCount").Body.Instructions.Single(i => i.Operand is MethodReference m && m.Name.EndsWith("Count"));
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
                Assert.Equal("LongCount", ((MethodReference)call.Operand).Name);
                Assert.Equal(OpCodes.Conv_I4, call.Next.OpCode);
            }
        }

        [Fact]
        public void VerifyModeLeavesTheAssemblyUnlessTheRuleForcesAnUpdateRound()
        {
            // Verify mode alone leaves the call untouched, but ForceUpdateRound on the rule
            // rewrites it anyway.
            Assert.Equal("old", Run(Rule("Name", "Title"), "CallName", verifyMode: true));

            var forced = Rule("Name", "Title");
            forced.ForceUpdateRound = true;
            Assert.Equal("new", Run(forced, "CallName", verifyMode: true));
        }

        [Fact]
        public void LogsAnUnresolvableTargetAndKeepsTheCall()
        {
            // WidgetInfo has no Missing method, so the error is logged and the original instance
            // call stays.
            Assert.Equal("instance", Run(Rule("Version", "Missing", new TypeReferenceSpec(null, "Samples", "WidgetInfo")), "CallVersion"));
            Assert.Contains(_errors, e => e.StartsWith("Failed to resolve replacement method"));
        }
    }
}
