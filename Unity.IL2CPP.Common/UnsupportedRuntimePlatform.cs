/*
 * Names a fallback platform; only its name is overridden, so every other setting keeps the base
 * default.
 */
namespace Unity.IL2CPP.Common
{
    public class UnsupportedRuntimePlatform : RuntimePlatform
    {
        public override string Name => "Unsupported";
    }
}
