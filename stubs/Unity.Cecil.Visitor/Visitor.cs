/*
 * Stand-in for the Unity.Cecil.Visitor library, which no registry here serves. It holds the Visit
 * overloads that a step overrides, each doing nothing until overridden, and the Context that tells
 * where a visited part stands: its Data, and the Context of the part that holds it as Parent.
 */
using Mono.Cecil;

namespace Unity.Cecil.Visitor
{
    public abstract class Visitor
    {
        protected virtual void Visit(PropertyDefinition propertyDefinition, Context context)
        {
        }

        protected virtual void Visit(EventDefinition eventDefinition, Context context)
        {
        }

        protected virtual void Visit(MethodReference methodReference, Context context)
        {
        }

        protected virtual void Visit(FieldReference fieldReference, Context context)
        {
        }

        protected virtual void Visit(CustomAttribute customAttribute, Context context)
        {
        }

        protected virtual void VisitTypeReference(TypeReference typeReference, Context context)
        {
        }
    }

    public class Context
    {
        public Context(object data, Context parent)
        {
            Data = data;
            Parent = parent;
        }

        public object Data { get; }

        public Context Parent { get; }

        /// <summary>
        /// The context of a member's type, with the member as Data and this context as Parent.
        /// </summary>
        public Context ReturnType(object member) => new Context(member, this);

        /// <summary>
        /// The context of a custom attribute on a member, built the same way.
        /// </summary>
        public Context Attribute(object member) => new Context(member, this);
    }
}
