/*
 * Rewrites the method and field references held in instruction operands so they point at the
 * replacements configured in the update context. A method reference is first checked against
 * property and event rules through the accessors of its resolved declaring type, then against
 * method rules by signature. A plain rename swaps the operand at once. Any other method change
 * builds a new reference against the resolved target type and queues a post-processor that edits
 * the instruction stream, rebalances the stack and injects numeric conversions. Field references
 * are retargeted directly, and each rewrite runs through ApplyUpdateIfNotInVerifyMode and is
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using APIUpdater.Framework.Configuration;
using APIUpdater.Framework.Log;
using APIUpdater.Framework.Util;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;
using Unity.Cecil.Visitor;

namespace AssemblyUpdater.Steps
{
    /// <summary>
    /// The visitor callbacks below expect two things from Context: its Data is the instruction that
    /// holds the reference, and its Parent.Data is the enclosing method definition, as
    /// MethodBodyFrom assumes.
    /// </summary>
    public class MemberReferenceReplacer : PostProcessAssemblyUpdaterStepBase
    {
        /// <summary>
        /// Every rule lookup in this class reads through this property, so an override changes
        /// which replacements the whole step applies.
        /// </summary>
        protected virtual IEnumerable<MemberReferenceReplacementConfig> ConfiguredUpdates { get { return updateContext.Configuration.MemberReferencesToReplace; } }

        /// <summary>
        /// Only the property's type and its custom attributes are walked here.
        /// </summary>
        protected override void Visit(PropertyDefinition propertyDefinition, Context context)
        {
            VisitTypeReference(propertyDefinition.PropertyType, context.ReturnType(propertyDefinition));
            foreach (var ca in propertyDefinition.CustomAttributes)
                Visit(ca, context.Attribute(propertyDefinition));
        }

        /// <summary>
        /// Only the event's type and its custom attributes are walked here.
        /// </summary>
        protected override void Visit(EventDefinition eventDefinition, Context context)
        {
            VisitTypeReference(eventDefinition.EventType, context.ReturnType(eventDefinition));
            foreach (var ca in eventDefinition.CustomAttributes)
                Visit(ca, context.Attribute(eventDefinition));
        }

        protected override void Visit(MethodReference methodReference, Context context)
        {
            // References that do not sit in an instruction operand have nothing to rewrite, so
            // they are skipped.
            var inst = context.Data as Instruction;
            if (inst == null) return;

            // Null means no rule matched; the SingleOrDefault lookups throw if two rules match the
            // same reference.
            var replacement = MemberReferenceReplacementFor(methodReference);

            if (replacement == null) return;
            ApplyUpdateIfNotInVerifyMode(() =>
            {
                var newName = methodReference.FixMethodName(replacement.Target.MemberName);
                // The fast path needs all of these: a non-generic reference, a rule that only
                // renames, and a target element type that is a wildcard or has the same name as
                // the original return type. For example, a rename of Foo to Bar with a wildcard
                // return type takes this path.
                var canUseFastReplacement = !methodReference.IsGenericInstance && ConfigExtensions.IsSimpleNameReplacement(replacement) && (methodReference.ReturnType.Name == replacement.Target.ElementType.EntityName || replacement.Target.ElementType.IsWildcard());
                if (canUseFastReplacement)
                {
                    // Only the name changes, so the declaring type, parameters and return type of
                    // the original reference stay as they were.
                    var newMethodReference = methodReference.CloneWithName(newName);
                    inst.Operand = newMethodReference;
                    updateContext.Listener.Log(LogLevel.Info, "Member replacement to '{0}' replaced with '{1}' in method '{2} ({3})'.", methodReference.FullName, newMethodReference.FullName, MethodBodyFrom(context).Method.FullName, inst);
                }
                else
                {
                    // The slow path builds a full replacement reference against the resolved
                    // target type. On failure it logs an error and leaves the instruction
                    // unchanged.
                    var resolvedTarget = ResolveReplacement(replacement, ResolvedTargetType(replacement, methodReference), methodReference);
                    if (resolvedTarget == null)
                    {
                        updateContext.Listener.Log(LogLevel.Error, "Failed to resolve replacement method {0} in{3}{1}{3}\t{2}", replacement.Target, MethodBodyFrom(context).Method.FullName, MethodBodyFrom(context).Method.DebugInformation, Environment.NewLine);
                        return;
                    }

                    // The IL edit is not done here; ApplyReplacement queues it.
                    ApplyReplacement(methodReference, replacement, context, resolvedTarget, inst);
                }

            }, replacement.ForceUpdateRound);
        }

        protected override void Visit(FieldReference fieldReference, Context context)
        {
            var inst = context.Data as Instruction;
            if (inst == null) return;

            // The field is turned into a spec and checked against every rule's Source.
            var spec = fieldReference.AsReferenceSpec();
            var replacement = ConfiguredUpdates.SingleOrDefault(c => c.Source.Matches(spec));
            if (replacement == null) return;

            // A matching rule still applies only when the field name equals the rule's source
            // member name exactly.
            if (fieldReference.Name != replacement.Source.MemberName) return;

            ApplyUpdateIfNotInVerifyMode(() =>
            {
                var newName = replacement.Target.MemberName;
                var resolvedTargetType = ResolvedTargetType(replacement, fieldReference);
                // The new reference keeps the original field type, takes the target member name,
                // and is declared on the target type imported into the main module.
                inst.Operand = new FieldReference(newName, fieldReference.FieldType, updateContext.Assembly.MainModule.ImportReference(resolvedTargetType));
                updateContext.Listener.Log(LogLevel.Info, "Field replacement '{0}' replaced with '{1}' in method '{2} ({3})'.", fieldReference.FullName, inst.Operand, MethodBodyFrom(context).Method.FullName, inst);
            }, replacement.ForceUpdateRound);
        }

        MemberReferenceReplacementConfig MemberReferenceReplacementFor(MethodReference methodReference)
        {
            // The declaring type is resolved so that accessor calls can match property and event
            // rules. If it cannot be resolved, that is logged at Debug level and the lookup falls
            // through to plain method matching.
            var declaringType = ResolveIgnoringAssemblyResolutionFailures(methodReference.DeclaringType);
            if (declaringType != null)
            {
                // Property rules are tried before event rules, and the first non-null result wins.
                var replacement = MemberReferenceReplacementForProperty(methodReference, declaringType)
                                  ?? MemberReferenceReplacementForEvent(methodReference, declaringType);
                if (replacement != null)
                    return replacement;
            }
            else
            {
                updateContext.Listener.Log(LogLevel.Debug, "Failed to resolve type {0} while checking whether member {1} is a property/event", methodReference.DeclaringType.FullName, methodReference.FullName);
            }

            // Stripping the instantiation makes the spec describe the open definition. For
            // example, a call to Get<int>() is matched as Get<T>().
            methodReference = methodReference.GetElementMethod();

            // A return type that is a generic parameter becomes a name-only spec such as T.
            // Parameter types are converted in order. The fourth argument is true here, where the
            // property and event specs pass false.
            var method = new MemberReferenceSpec(methodReference.DeclaringType.AsReferenceSpec(), methodReference.Name, methodReference.ReturnType.IsGenericParameter ? new TypeReferenceSpec(null, null, methodReference.ReturnType.Name) : methodReference.ReturnType.AsReferenceSpec(), true, methodReference.Parameters.Select(p => p.ParameterType.AsReferenceSpec()).ToArray());
            if (methodReference.HasGenericParameters)
            {
                // The generic parameter names are recorded so that rules listing generic arguments
                // can match them.
                method.GenericArguments = methodReference.GenericParameters.Select(ga => ga.Name).ToList();
            }

            // Only rules whose source is a method are considered.
            return ConfiguredUpdates.Where(c => c.Source.IsMethod).SingleOrDefault(c => c.Source.Matches(method));
        }

        MemberReferenceReplacementConfig MemberReferenceReplacementForProperty(MethodReference method, TypeDefinition type)
        {
            var declaringType = ResolveIgnoringAssemblyResolutionFailures(method.DeclaringType);
            if (declaringType == null)
            {
                updateContext.Listener.Log(LogLevel.Debug, "Failed to resolve type {0} while checking whether member {1} is a property", method.DeclaringType.FullName, method.FullName);
                return null;
            }

            // Accessors are matched by name alone, so a call to get_Value finds the first property
            // whose getter or setter is named get_Value.
            var property = declaringType.Properties.FirstOrDefault(p => (p.GetMethod != null && p.GetMethod.Name == method.Name) || (p.SetMethod != null && p.SetMethod.Name == method.Name));
            if (property == null)
                return null;
            // The spec carries the property name and type, not the accessor name, so a single rule
            // for property Value covers calls to both get_Value and set_Value.
            var propertyToFind = new MemberReferenceSpec(method.DeclaringType.AsReferenceSpec(), property.Name, property.PropertyType.AsReferenceSpec(), false, Array.Empty<TypeReferenceSpec>());
            return ConfiguredUpdates.Where(c => !c.Source.IsMethod).SingleOrDefault(c => c.Source.Matches(propertyToFind));
        }

        MemberReferenceReplacementConfig MemberReferenceReplacementForEvent(MethodReference method, TypeDefinition resolvedType)
        {
            // Add and remove accessors are matched by name in the same way as property accessors.
            var evt = resolvedType.Events.FirstOrDefault(p => (p.AddMethod != null && p.AddMethod.Name == method.Name) || (p.RemoveMethod != null && p.RemoveMethod.Name == method.Name));
            if (evt == null)
                return null;
            // The spec carries the event name and type, so one rule covers both add and remove
            // calls.
            var eventSpec = new MemberReferenceSpec(method.DeclaringType.AsReferenceSpec(), evt.Name, evt.EventType.AsReferenceSpec(), false, Array.Empty<TypeReferenceSpec>());
            return ConfiguredUpdates.Where(c => !c.Source.IsMethod).SingleOrDefault(c => c.Source.Matches(eventSpec));
        }

        protected virtual void ApplyReplacement(MethodReference methodReference, MemberReferenceReplacementConfig configuredReplacement, Context context, MethodReference replacement, Instruction inst)
        {
            var resolvedReplacement = replacement.Resolve();
            // If the replacement cannot be resolved, an error is logged and nothing is queued, so
            // the instruction keeps its original operand.
            if (resolvedReplacement == null)
            {
                // The reference is built without a calling convention and resolution compares
                // HasThis, so the second try flips it; the operand takes the resolved one below.
                replacement.GetElementMethod().HasThis = !replacement.HasThis;
                resolvedReplacement = replacement.Resolve();
                if (resolvedReplacement == null)
                {
                    updateContext.Listener.Log(LogLevel.Error, "Failed to resolve replacement method {0} in{3}{1}{3}\t{2}", configuredReplacement.Target, MethodBodyFrom(context).Method.FullName, MethodBodyFrom(context).Method.DebugInformation, Environment.NewLine);
                    return;
                }
            }

            // The IL edit is queued instead of done now. It inserts and replaces instructions in
            // the body, and the closure keeps inst, context and the resolved replacement for when
            // it runs.
            PostProcessors.Add(() =>
            {
                var methodBody = MethodBodyFrom(context);
                var ilProcessor = methodBody.GetILProcessor();

                // This case is true when the original call passes an implicit this and the
                // replacement is static.
                bool replacingInstanceMethodWithStatic = methodReference.HasThis && resolvedReplacement.IsStatic;

                if (replacingInstanceMethodWithStatic)
                {
                    // For a non-extension static target, a Pop placed just before the call removes
                    // the value on top of the stack. An extension target keeps the receiver, which
                    // becomes its first argument.
                    if (!resolvedReplacement.IsExtensionMethod())
                        ilProcessor.InsertBefore(inst, Instruction.Create(OpCodes.Pop));
                    inst = ReplaceInstanceMemberWithStatic(inst, ilProcessor, replacement);
                }
                else
                {
                    var importedReplacement = updateContext.Assembly.MainModule.ImportReference(replacement);
                    // The calling convention is corrected on the element method so that a generic
                    // instance reference carries the right HasThis.
                    if (importedReplacement.HasThis != resolvedReplacement.HasThis)
                    {
                        importedReplacement.GetElementMethod().HasThis = resolvedReplacement.HasThis;
                    }

                    inst.Operand = importedReplacement;
                }

                // This runs after the operand swap, so the Pop, if any, lands after the new call
                // instruction.
                RebalanceStackIfNeeded(methodReference, replacement, ilProcessor, inst);

                InjectNumericConversions(methodReference, configuredReplacement, methodBody, inst);

                updateContext.Listener.Log(LogLevel.Info, "Member '{0}' replaced with '{1}' in method '{2}'.", methodReference.FullName, replacement.FullName, methodBody.Method.FullName);
            });
        }

        TypeDefinition ResolveIgnoringAssemblyResolutionFailures(TypeReference tbr)
        {
            // Windows Runtime scopes are treated as unresolved without any resolution attempt.
            var ar = tbr.Scope as AssemblyNameReference;
            if (ar != null && ar.IsWindowsRuntime)
                return null;
            try
            {
                return tbr.Resolve();
            }
            catch (AssemblyResolutionException)
            {
                // An assembly resolution failure is logged at Debug level, and the type is then
                // reported as unresolved.
                updateContext.Listener.Log(LogLevel.Debug, "Failed to resolve assembly {0} when resolving type {1}.", ar.FullName, tbr.FullName);
            }

            return null;
        }

        void RebalanceStackIfNeeded(MethodReference methodReference, MethodReference resolvedReplacement, ILProcessor il, Instruction insertPoint)
        {
            var voidType = updateContext.Assembly.MainModule.TypeSystem.Void;
            // Types are compared by full name, not by reference. For example, if void SetX(int)
            // becomes int SetX(int), a Pop after the call drops the unused int and keeps the stack
            // depth as before.
            if (methodReference.ReturnType.FullName == voidType.FullName &&
                resolvedReplacement.ReturnType.FullName != voidType.FullName)
            {
                il.InsertAfter(insertPoint, Instruction.Create(OpCodes.Pop));
            }
        }

        Instruction ReplaceInstanceMemberWithStatic(Instruction inst, ILProcessor ilProcessor, MethodReference resolvedTarget)
        {
            // Take a delegate over an instance method, compiled as ldarg obj; ldftn M. The earlier
            // Pop and this Ldnull turn it into ldarg obj; pop; ldnull; ldftn S, so the delegate
            // constructor gets the null target that a static method needs.
            if (inst.OpCode == OpCodes.Ldftn)
            {
                // don't overwrite 'inst' here on purpose.
                // We want to keep processing the Ldftn instruction.
                ilProcessor.InsertBefore(inst, Instruction.Create(OpCodes.Ldnull));
                inst.Operand = updateContext.Assembly.MainModule.ImportReference(resolvedTarget);
            }
            else
            {
                // A call or callvirt on the instance member becomes a plain call to the static
                // target. The new instruction is returned so that the later steps anchor on it.
                var newInst = Instruction.Create(OpCodes.Call, updateContext.Assembly.MainModule.ImportReference(resolvedTarget));
                ilProcessor.Replace(inst, newInst);
                inst = newInst;
            }

            return inst;
        }

        protected void InjectNumericConversions(MethodReference methodReference, MemberReferenceReplacementConfig replacement, MethodBody caller, Instruction inst)
        {
            // A wildcard target return type names no concrete type, so there is nothing to convert
            // to.
            if (replacement.Target.ElementType.IsWildcard()) return;

            ImplicitNumericConversionUpdater.InjectConversionsIfRequired(updateContext, caller, replacement, inst, methodReference, replacement.Target.ElementType.FullyQualifiedName);
        }

        protected static MethodBody MethodBodyFrom(Context context)
        {
            // This cast throws if the parent node's data is not a method definition.
            return ((MethodDefinition)context.Parent.Data).Body;
        }

        TypeReference ResolvedTargetType(MemberReferenceReplacementConfig replacement, MemberReference originalMember)
        {
            var resolutionScope = ResolveResolvingScope(replacement.Target.DeclaringType, originalMember.DeclaringType.Scope);
            // A rename-only rule keeps the source type as updated by the configuration; any other
            // rule uses the target's declaring type.
            var targetTypeSpec = replacement.IsSimpleNameReplacement() ? replacement.UpdatedSourceTypeReference(updateContext.Configuration) : replacement.Target.DeclaringType;
            var targetTypeReference = targetTypeSpec.AsTypeReference(originalMember.Module, resolutionScope);
            var resolvedTargetType = ResolveTypeDefinition(targetTypeReference);
            // A generic declaring type is rebuilt with the same type arguments. For example, a
            // member of Old<int> maps to New<int>.
            if (originalMember.DeclaringType.IsGenericInstance)
            {
                var genericRef = (GenericInstanceType)originalMember.DeclaringType;
                return resolvedTargetType.MakeGenericInstanceType(genericRef.GenericArguments.ToArray());
            }
            return resolvedTargetType;
        }

        TypeDefinition ResolveTypeDefinition(TypeReference typeReference)
        {
            // An unresolvable type is logged as an error, sets Cancel on the update context, and
            // yields null.
            var result = typeReference.Resolve();
            if ( result != null ) return result;

            updateContext.Listener.Log(LogLevel.Error, "Failed to resolve type '{0}'", typeReference.FullName);
            updateContext.Cancel = true;
            return null;
        }

        MethodReference ResolveReplacement(MemberReferenceReplacementConfig replacement, TypeReference targetType, MethodReference originalMethod)
        {
            var resolvedType = targetType.Resolve();
            if (resolvedType == null)
                return null;

            // The target is chosen in this order: property, event, generic method, plain method.
            // For a property, a call returning non-void maps to the getter; otherwise, such as a
            // void set_X call, it maps to the setter.
            var property = resolvedType.Properties.SingleOrDefault(p => replacement.Target.Matches(p.AsReferenceSpec()));
            if (property != null)
            {
                return originalMethod.ReturnType != TypeSystem.Void ? property.GetMethod : property.SetMethod;
            }

            var evt = resolvedType.Events.SingleOrDefault(p => replacement.Target.Matches(p.AsReferenceSpec()));
            if (evt != null)
            {
                // An add call maps to the event's add accessor; any other call maps to its remove
                // accessor.
                return originalMethod.IsEventAddMethod() ? evt.AddMethod : evt.RemoveMethod;
            }

            var newName = replacement.Target.MemberName;

            if (replacement.Target.HasGenericArguments)
            {
                return ResolveGenericMethod(replacement, targetType, originalMethod, newName);
            }

            // The original return type is only a starting value here; SetReturnType replaces it
            // after the parameters are added.
            var replacementReference = new MethodReference(newName, originalMethod.ReturnType, targetType);
            AddParametersToReference(replacementReference, originalMethod, replacement, targetType);
            SetReturnType(replacementReference, replacement, targetType, originalMethod);


            return updateContext.Assembly.MainModule.ImportReference(replacementReference);
        }

        TypeReference ResolvePossibleMappedType(TypeReference typeReference, TypeReference scope)
        {
            var elementTypeSpec = typeReference.GetElementType().AsReferenceSpec();

            // Only the element type is matched, so arrays and other wrappers of a mapped type are
            // also found. The first matching type rule wins.
            var configuredUpdate = updateContext.Configuration.TypesToReplace.FirstOrDefault(c => c.Source.Matches(elementTypeSpec));
            if (configuredUpdate == null)
                return typeReference;

            var targetTypeSpec = configuredUpdate.Target;
            // The array shape is kept on the mapped type. For example, Foo[] under a Foo-to-Bar
            // rule becomes Bar[].
            if (typeReference.IsArray)
                targetTypeSpec = targetTypeSpec.MakeArray();

            return TypeReferenceFor(targetTypeSpec, scope);
        }

        MethodReference ResolveGenericMethod(MemberReferenceReplacementConfig replacement, TypeReference targetType, MethodReference originalMethod, string newName)
        {
            // The cast in MakeGenericInstanceMethod needs the original to be a generic instance.
            System.Diagnostics.Debug.Assert(originalMethod.IsGenericInstance);

            // The return type starts as void and is replaced below.
            var replacementReference = new MethodReference(newName, updateContext.Assembly.MainModule.TypeSystem.Void, targetType);
            // The generic parameters must exist before the return type and parameters are set,
            // because both look them up by position.
            AddGenericParametersTo(replacementReference, replacement.Target.GenericArguments);
            SetReturnType(replacementReference, replacement, targetType, originalMethod);
            AddParametersToReference(replacementReference, originalMethod, replacement, targetType);

            return MakeGenericInstanceMethod(originalMethod, replacementReference);
        }

        static MethodReference MakeGenericInstanceMethod(MethodReference originalMethod, MethodReference replacement)
        {
            var genericOriginalRef = (GenericInstanceMethod)originalMethod;
            // The new definition is instantiated with the original type arguments in the same
            // order. For example, Get<int> becomes Fetch<int>.
            var result = new GenericInstanceMethod(replacement);
            foreach (var ga in genericOriginalRef.GenericArguments)
            {
                result.GenericArguments.Add(ga);
            }

            return result;
        }

        void SetReturnType(MethodReference method, MemberReferenceReplacementConfig update, TypeReference resolvedTargetType, IMethodSignature originalMethod)
        {
            var targetReturnType = update.Target.ElementType;

            method.ReturnType = ReturnTypeFor(method, update, resolvedTargetType, originalMethod, targetReturnType);
        }

        TypeReference ReturnTypeFor(MethodReference method, MemberReferenceReplacementConfig update, TypeReference targetType, IMethodSignature originalMethod, TypeReferenceSpec targetReturnType)
        {
            // GetElementType strips any array wrapper, so a return type of T[] is checked as T.
            var originalReturnType = originalMethod.ReturnType.GetElementType() ?? originalMethod.ReturnType;
            if (originalReturnType.IsGenericParameter)
            {
                var spec = update.Target;
                // A wildcard reuses the original parameter's position. Otherwise the position is
                // the index of the target return type's name in the target's generic argument
                // list; for example, with arguments [TKey, TValue] and return type TValue, the
                // index is 1.
                var index = spec.ElementType.IsWildcard() ? ((GenericParameter)originalReturnType).Position : spec.GenericArguments.IndexOf(spec.ElementType.EntityName);
                var genParam = method.GenericParameters[index];
                // An array of a generic parameter stays an array of the mapped parameter.
                if (originalMethod.ReturnType.IsArray)
                    return genParam.MakeArrayType();
                return genParam;
            }
            // A wildcard keeps the original return type; otherwise the type comes from the spec.
            // Either way, the result is then passed through the configured type replacements.
            return ResolvePossibleMappedType(targetReturnType.IsWildcard() ? originalMethod.ReturnType : TypeReferenceFor(targetReturnType, targetType), targetType);
        }

        static void AddGenericParametersTo(MethodReference reference, IEnumerable<string> genericParameters)
        {
            // Only names are given, so the new generic parameters carry no constraints.
            var genParams = genericParameters.Select(name => new GenericParameter(name, reference));
            foreach (var gp in genParams)
                reference.GenericParameters.Add(gp);
        }

        void AddParametersToReference(MethodReference reference, MethodReference originalMethod, MemberReferenceReplacementConfig replacement, TypeReference targetType)
        {
            // With the same parameter list, each original parameter type is copied after type
            // mapping.
            if (replacement.Target.HasSameParameterListAsOriginal())
            {
                CopyParameters(originalMethod, reference, targetType);
            }
            else
            {
                List<TypeReferenceSpec> paramTypes = replacement.Target.ParameterTypes.ToList();
                var originalParams = originalMethod.Parameters.ToList();
                // This handles an instance method replaced by an extension method. The target has
                // one extra leading parameter that matches the original declaring type; for
                // example, obj.Foo(int) becomes Ext.Foo(Obj, int). That parameter is added first,
                // and the spec list is shifted so the rest lines up with the original parameters.
                if (IsInstanceMethodBeingReplacedWithExtensionMethod(originalMethod, paramTypes, originalParams))
                {
                    reference.Parameters.Add(ParameterDefinitionFor(reference, paramTypes[0], targetType, originalMethod.DeclaringType));
                    paramTypes.RemoveAt(0);
                }

                // This handles an extension method replaced by an instance method. The original's
                // first parameter is the receiver, so dropping it lines up the remaining indices.
                if (IsExtensionMethodBeingReplacedWithInstanceMethod(originalMethod, paramTypes, originalParams, targetType))
                {
                    originalParams.RemoveAt(0);
                }

                for (var i = 0; i < paramTypes.Count; i++)
                {
                    ParameterDefinition ndp = null;
                    // The original parameter at the same index decides the handling. Generic
                    // parameters are rebound by position to the new reference's method generic
                    // parameters, or to those of its declaring type.
                    var paramType = originalParams[i].ParameterType;
                    if (paramType.IsGenericParameter)
                    {
                        var gp = (GenericParameter)paramType;
                        if (gp.Type == GenericParameterType.Method)
                        {
                            ndp = new ParameterDefinition(reference.GenericParameters[gp.Position]);
                        }
                        else
                        {
                            // The element type is used so that the generic parameters of the
                            // declaring type's definition are taken, not its instantiation.
                            var type = reference.DeclaringType.GetElementType();
                            ndp = new ParameterDefinition(type.GenericParameters[gp.Position]);
                        }
                    }
                    else
                    {
                        ndp = ParameterDefinitionFor(reference, paramTypes[i], targetType, paramType);
                    }

                    reference.Parameters.Add(ndp);
                }
            }
        }

        static bool IsInstanceMethodBeingReplacedWithExtensionMethod(MethodReference originalMethod, List<TypeReferenceSpec> paramTypes, List<ParameterDefinition> originalParams)
        {
            // The first target parameter is compared with the spec of the original declaring type.
            return originalMethod.HasThis && paramTypes.Count == originalParams.Count + 1 && paramTypes[0].Matches(originalMethod.DeclaringType.AsReferenceSpec());
        }

        static bool IsExtensionMethodBeingReplacedWithInstanceMethod(MethodReference originalMethod, List<TypeReferenceSpec> paramTypes, List<ParameterDefinition> originalParams, TypeReference targetType)
        {
            // The receiver is recognised by comparing the full name of the first original
            // parameter type with the target type.
            return !originalMethod.HasThis && paramTypes.Count + 1 == originalParams.Count && originalMethod.Parameters[0].ParameterType.FullName == targetType.FullName;
        }

        void CopyParameters(MethodReference from, MethodReference to, TypeReference targetType)
        {
            foreach (var pDef in from.Parameters)
            {
                to.Parameters.Add(new ParameterDefinition(ResolvePossibleMappedType(pDef.ParameterType, targetType)));
            }
        }

        ParameterDefinition ParameterDefinitionFor(MethodReference methodOwner, TypeReferenceSpec typeSpec, TypeReference resolutionScope, TypeReference originalParamType)
        {
            // A wildcard keeps the original parameter type; otherwise the type is built from the
            // spec.
            TypeReference ptr = typeSpec.IsWildcard() ? originalParamType : TypeReferenceFor(typeSpec, resolutionScope);

            // For a generic instance, the new type is instantiated with the original type
            // arguments. Method-level parameters (MVar) are swapped for the new owner's parameter
            // at the same position; for example, List<T> with T at position 0 is rebound to the
            // new reference's first generic parameter.
            if (!originalParamType.IsGenericInstance)
                return new ParameterDefinition(ptr);

            var origGenInst = (GenericInstanceType)originalParamType;
            var ntr = new GenericInstanceType(ptr);
            foreach (var ga in origGenInst.GenericArguments.ToArray())
            {
                var arg = ga;
                if (ga is GenericParameter tgp)
                {
                    if (tgp.MetadataType == MetadataType.MVar)
                    {
                        arg = methodOwner.GenericParameters[tgp.Position];
                    }
                }

                ntr.GenericArguments.Add(arg);
            }

            return new ParameterDefinition(ntr);
        }

        TypeReference TypeReferenceFor(TypeReferenceSpec typeSpec, TypeReference resolutionScope)
        {
            // With no defining assembly, the type's own scope is used; otherwise the module's
            // assembly reference with that name is used, or null if there is none.
            var definingAssembly = string.IsNullOrWhiteSpace(typeSpec.DefiningAssembly) ? resolutionScope.Scope : resolutionScope.Module.AssemblyReferences.FirstOrDefault(ar => ar.Name == typeSpec.DefiningAssembly);
            var targetTypeReference = typeSpec.AsTypeReference(updateContext.Assembly.MainModule, definingAssembly);
            // The definition is imported into the main module, which also marks a primitive
            // type as one, so that a method reference built from it resolves.
            var resolvedTarget = updateContext.Assembly.MainModule.ImportReference(ResolveTypeDefinition(targetTypeReference));

            // The array flag of the spec wraps the resolved definition in an array type.
            return typeSpec.IsArray ? resolvedTarget.MakeArrayType() : resolvedTarget;
        }
    }
}
