/*
 * Base of the platforms that converted code runs on. Unless a platform says otherwise, its code
 * executes on the build host, it has no COM support and it does not count as Windows.
 */
namespace Unity.IL2CPP.Common
{
    public abstract class RuntimePlatform
    {
        public abstract string Name { get; }
        public virtual bool ExecutesOnHostMachine => true;
        public virtual bool SupportsCom => false;
        public virtual bool IsWindows => false;
    }
}
