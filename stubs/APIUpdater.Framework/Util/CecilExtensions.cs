/*
 * Stand-in for the API updater's Cecil helpers: specs made from code, and the small questions and
 * copies that the update steps ask of method references.
 */
using System;
using System.Linq;
using APIUpdater.Framework.Configuration;
using Mono.Cecil;

namespace APIUpdater.Framework.Util
{
    public static class CecilExtensions
    {
        static readonly string[] AccessorPrefixes = { "get_", "set_", "add_", "remove_" };

        public static bool IsWildcard(this TypeReferenceSpec spec) => spec == null || spec.EntityName == "*";

        /// <summary>
        /// A generic parameter gives a spec of its name alone; an array gives its element's spec
        /// marked as an array; a generic instance gives the spec of its open type.
        /// </summary>
        public static TypeReferenceSpec AsReferenceSpec(this TypeReference type)
        {
            if (type.IsGenericParameter)
                return new TypeReferenceSpec(null, null, type.Name);
            if (type.IsArray)
                return ((ArrayType)type).ElementType.AsReferenceSpec().MakeArray();

            var element = type.GetElementType();
            return new TypeReferenceSpec(AssemblyNameOf(element.Scope), element.Namespace, element.Name);
        }

        public static MemberReferenceSpec AsReferenceSpec(this FieldReference field)
        {
            return new MemberReferenceSpec(field.DeclaringType.AsReferenceSpec(), field.Name, field.FieldType.AsReferenceSpec(), false, Array.Empty<TypeReferenceSpec>());
        }

        public static MemberReferenceSpec AsReferenceSpec(this PropertyDefinition property)
        {
            return new MemberReferenceSpec(property.DeclaringType.AsReferenceSpec(), property.Name, property.PropertyType.AsReferenceSpec(), false, Array.Empty<TypeReferenceSpec>());
        }

        public static MemberReferenceSpec AsReferenceSpec(this EventDefinition evt)
        {
            return new MemberReferenceSpec(evt.DeclaringType.AsReferenceSpec(), evt.Name, evt.EventType.AsReferenceSpec(), false, Array.Empty<TypeReferenceSpec>());
        }

        /// <summary>
        /// Keeps the accessor prefix of the original on the new name, so a property rule that
        /// renames Value to Amount turns get_Value into get_Amount.
        /// </summary>
        public static string FixMethodName(this MethodReference method, string newName)
        {
            var prefix = AccessorPrefixes.FirstOrDefault(p => method.Name.StartsWith(p));
            return prefix == null || newName.StartsWith(prefix) ? newName : prefix + newName;
        }

        /// <summary>
        /// The same reference under another name: declaring type, return type, parameters and
        /// calling convention are kept.
        /// </summary>
        public static MethodReference CloneWithName(this MethodReference method, string name)
        {
            var clone = new MethodReference(name, method.ReturnType, method.DeclaringType)
            {
                HasThis = method.HasThis,
                ExplicitThis = method.ExplicitThis,
                CallingConvention = method.CallingConvention
            };
            foreach (var parameter in method.Parameters)
                clone.Parameters.Add(new ParameterDefinition(parameter.ParameterType));
            return clone;
        }

        public static bool IsExtensionMethod(this MethodDefinition method)
        {
            return method.IsStatic && method.CustomAttributes.Any(a => a.AttributeType.FullName == "System.Runtime.CompilerServices.ExtensionAttribute");
        }

        public static bool IsEventAddMethod(this MethodReference method) => method.Name.StartsWith("add_");

        static string AssemblyNameOf(IMetadataScope scope)
        {
            switch (scope)
            {
                case AssemblyNameReference assemblyName:
                    return assemblyName.Name;
                case ModuleDefinition module:
                    return module.Assembly?.Name.Name;
                default:
                    return null;
            }
        }
    }
}
