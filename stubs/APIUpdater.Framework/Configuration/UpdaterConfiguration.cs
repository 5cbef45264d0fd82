/*
 * Stand-in for the API updater's configuration: the member and type replacement rules and the
 * specs they match with. A spec from a rule is matched against a spec made from the code.
 */
using System.Collections.Generic;
using System.Linq;
using APIUpdater.Framework.Util;
using Mono.Cecil;

namespace APIUpdater.Framework.Configuration
{
    public class UpdaterConfiguration
    {
        public List<MemberReferenceReplacementConfig> MemberReferencesToReplace { get; } = new List<MemberReferenceReplacementConfig>();
        public List<TypeReplacementConfig> TypesToReplace { get; } = new List<TypeReplacementConfig>();
    }

    public class MemberReferenceReplacementConfig
    {
        public MemberReferenceSpec Source { get; set; }
        public MemberReferenceSpec Target { get; set; }
        public bool ForceUpdateRound { get; set; }
    }

    public class TypeReplacementConfig
    {
        public TypeReferenceSpec Source { get; set; }
        public TypeReferenceSpec Target { get; set; }
    }

    /// <summary>
    /// A type by namespace and name, with the assembly that defines it when known. The name * is a
    /// wildcard that matches any type.
    /// </summary>
    public class TypeReferenceSpec
    {
        public TypeReferenceSpec(string definingAssembly, string @namespace, string entityName, bool isArray = false)
        {
            DefiningAssembly = definingAssembly;
            Namespace = @namespace;
            EntityName = entityName;
            IsArray = isArray;
        }

        public string DefiningAssembly { get; }
        public string Namespace { get; }
        public string EntityName { get; }
        public bool IsArray { get; }

        public string FullyQualifiedName => string.IsNullOrEmpty(Namespace) ? EntityName : Namespace + "." + EntityName;

        public TypeReferenceSpec MakeArray() => new TypeReferenceSpec(DefiningAssembly, Namespace, EntityName, true);

        /// <summary>
        /// Names, namespaces and the array flag must agree; the defining assemblies are compared
        /// only when both specs name one.
        /// </summary>
        public bool Matches(TypeReferenceSpec other)
        {
            if (this.IsWildcard())
                return true;

            return other != null
                && EntityName == other.EntityName
                && (Namespace ?? "") == (other.Namespace ?? "")
                && IsArray == other.IsArray
                && (string.IsNullOrEmpty(DefiningAssembly) || string.IsNullOrEmpty(other.DefiningAssembly) || DefiningAssembly == other.DefiningAssembly);
        }

        public TypeReference AsTypeReference(ModuleDefinition module, IMetadataScope scope)
        {
            return new TypeReference(Namespace ?? "", EntityName, module, scope);
        }

        public override string ToString() => FullyQualifiedName + (IsArray ? "[]" : "");
    }

    /// <summary>
    /// A method, field, property or event. ElementType is a method's return type or the member's
    /// own type. Null ParameterTypes matches any parameter list in a rule's source, and keeps the
    /// original list in its target.
    /// </summary>
    public class MemberReferenceSpec
    {
        public MemberReferenceSpec(TypeReferenceSpec declaringType, string memberName, TypeReferenceSpec elementType, bool isMethod, TypeReferenceSpec[] parameterTypes)
        {
            DeclaringType = declaringType;
            MemberName = memberName;
            ElementType = elementType;
            IsMethod = isMethod;
            ParameterTypes = parameterTypes;
        }

        public TypeReferenceSpec DeclaringType { get; }
        public string MemberName { get; }
        public TypeReferenceSpec ElementType { get; }
        public bool IsMethod { get; }
        public TypeReferenceSpec[] ParameterTypes { get; }
        public List<string> GenericArguments { get; set; }

        public bool HasGenericArguments => GenericArguments != null && GenericArguments.Count > 0;

        public bool HasSameParameterListAsOriginal() => ParameterTypes == null;

        public bool Matches(MemberReferenceSpec other)
        {
            return MemberName == other.MemberName
                && IsMethod == other.IsMethod
                && (DeclaringType == null || DeclaringType.Matches(other.DeclaringType))
                && (ElementType == null || ElementType.Matches(other.ElementType))
                && (ParameterTypes == null || (other.ParameterTypes != null && ParameterTypes.Length == other.ParameterTypes.Length && ParameterTypes.Zip(other.ParameterTypes, (mine, theirs) => mine.Matches(theirs)).All(m => m)))
                && (GenericArguments?.Count ?? 0) == (other.GenericArguments?.Count ?? 0);
        }

        public override string ToString()
        {
            var parameters = IsMethod ? "(" + (ParameterTypes == null ? "..." : string.Join(", ", ParameterTypes.Select(p => p.ToString()))) + ")" : "";
            return ElementType + " " + DeclaringType + "::" + MemberName + parameters;
        }
    }

    public static class ConfigExtensions
    {
        /// <summary>
        /// True when the rule keeps the declaring type and the parameter list and adds no generic
        /// arguments, so only the member's name, and perhaps its return type, changes.
        /// </summary>
        public static bool IsSimpleNameReplacement(this MemberReferenceReplacementConfig config)
        {
            var target = config.Target;
            return (target.DeclaringType.IsWildcard() || target.DeclaringType.Matches(config.Source.DeclaringType))
                && target.HasSameParameterListAsOriginal()
                && !target.HasGenericArguments;
        }

        /// <summary>
        /// The rule's source type, or the target of the type rule that replaces it.
        /// </summary>
        public static TypeReferenceSpec UpdatedSourceTypeReference(this MemberReferenceReplacementConfig config, UpdaterConfiguration configuration)
        {
            var typeReplacement = configuration.TypesToReplace.FirstOrDefault(t => t.Source.Matches(config.Source.DeclaringType));
            return typeReplacement != null ? typeReplacement.Target : config.Source.DeclaringType;
        }
    }
}
