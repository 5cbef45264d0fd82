/*
 * Base of the update steps that rewrite references inside an assembly. Execute walks the update
 * context's assembly: every property and event, and every instruction operand of every method
 * body, handed to the Visit overloads with the instruction as Context.Data and the method
 * definition as Context.Parent.Data. Edits to instruction lists cannot run during that walk, so
 * steps queue them in PostProcessors, and Execute runs them in order once the walk is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using APIUpdater.Framework;
using APIUpdater.Framework.Configuration;
using APIUpdater.Framework.Util;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Unity.Cecil.Visitor;

namespace AssemblyUpdater.Steps
{
    public abstract class PostProcessAssemblyUpdaterStepBase : Visitor
    {
        protected UpdateContext updateContext;

        protected readonly List<Action> PostProcessors = new List<Action>();

        protected TypeSystem TypeSystem => updateContext.Assembly.MainModule.TypeSystem;

        public void Execute(UpdateContext context)
        {
            updateContext = context;
            foreach (var type in context.Assembly.Modules.SelectMany(m => m.GetTypes()))
            {
                var typeContext = new Context(type, null);
                foreach (var property in type.Properties)
                    Visit(property, typeContext);
                foreach (var evt in type.Events)
                    Visit(evt, typeContext);
                foreach (var method in type.Methods.Where(m => m.HasBody))
                {
                    var methodContext = new Context(method, typeContext);
                    foreach (var inst in method.Body.Instructions)
                        VisitOperand(inst, new Context(inst, methodContext));
                }
            }

            foreach (var postProcessor in PostProcessors)
                postProcessor();
            PostProcessors.Clear();
        }

        void VisitOperand(Instruction inst, Context context)
        {
            switch (inst.Operand)
            {
                case MethodReference methodReference:
                    Visit(methodReference, context);
                    break;
                case FieldReference fieldReference:
                    Visit(fieldReference, context);
                    break;
                case TypeReference typeReference:
                    VisitTypeReference(typeReference, context);
                    break;
            }
        }

        /// <summary>
        /// A verify round leaves the assembly as it is, except for rules that force an update
        /// round.
        /// </summary>
        protected void ApplyUpdateIfNotInVerifyMode(Action update, bool forceUpdateRound)
        {
            if (updateContext.VerifyMode && !forceUpdateRound)
                return;

            update();
        }

        /// <summary>
        /// A spec that names its defining assembly is looked up in that assembly: the main
        /// module's reference to it, or else the assembly the resolver finds by that name. Any
        /// other spec keeps the original scope.
        /// </summary>
        protected IMetadataScope ResolveResolvingScope(TypeReferenceSpec typeSpec, IMetadataScope originalScope)
        {
            if (typeSpec.IsWildcard() || string.IsNullOrEmpty(typeSpec.DefiningAssembly))
                return originalScope;

            var module = updateContext.Assembly.MainModule;
            var reference = module.AssemblyReferences.FirstOrDefault(r => r.Name == typeSpec.DefiningAssembly);
            if (reference != null)
                return reference;

            return module.AssemblyResolver.Resolve(new AssemblyNameReference(typeSpec.DefiningAssembly, new Version())).Name;
        }
    }
}
