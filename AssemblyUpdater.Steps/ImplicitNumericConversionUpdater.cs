/*
 * Keeps the type that a call site expects on the stack when a replacement returns another
 * primitive numeric type than the original: a conversion to the original return type is inserted
 * right after the call. For example, int Count() replaced by long LongCount() gets a conv.i4.
 */
using System.Collections.Generic;
using APIUpdater.Framework;
using APIUpdater.Framework.Configuration;
using APIUpdater.Framework.Log;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace AssemblyUpdater.Steps
{
    public static class ImplicitNumericConversionUpdater
    {
        static readonly Dictionary<string, OpCode> ConversionTo = new Dictionary<string, OpCode>
        {
            { "System.SByte", OpCodes.Conv_I1 },
            { "System.Byte", OpCodes.Conv_U1 },
            { "System.Int16", OpCodes.Conv_I2 },
            { "System.UInt16", OpCodes.Conv_U2 },
            { "System.Int32", OpCodes.Conv_I4 },
            { "System.UInt32", OpCodes.Conv_U4 },
            { "System.Int64", OpCodes.Conv_I8 },
            { "System.UInt64", OpCodes.Conv_U8 },
            { "System.Single", OpCodes.Conv_R4 },
            { "System.Double", OpCodes.Conv_R8 },
        };

        public static void InjectConversionsIfRequired(UpdateContext updateContext, MethodBody caller, MemberReferenceReplacementConfig replacement, Instruction inst, MethodReference originalMethod, string targetReturnTypeName)
        {
            var originalReturnTypeName = originalMethod.ReturnType.FullName;
            if (originalReturnTypeName == targetReturnTypeName || !ConversionTo.ContainsKey(targetReturnTypeName))
                return;
            if (!ConversionTo.TryGetValue(originalReturnTypeName, out var conversion))
                return;

            caller.GetILProcessor().InsertAfter(inst, Instruction.Create(conversion));
            updateContext.Listener.Log(LogLevel.Info, "Converted the {0} returned by '{1}' to {2} in method '{3}'.", targetReturnTypeName, replacement.Target, originalReturnTypeName, caller.Method.FullName);
        }
    }
}
