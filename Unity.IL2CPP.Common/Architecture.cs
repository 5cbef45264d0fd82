/*
 * Models processor targets as a small class family in which each subclass reports a bit width and
 * a display name. Two instances count as equal exactly when their runtime types match, so separate
 * instances of one subclass are interchangeable in comparisons and as dictionary keys. Static
 * members pick an architecture from the pointer size of the running process, return a fixed x64
 * choice, or build one by reflection from a type.
 */
using System;

namespace Unity.IL2CPP.Common
{
    public abstract class Architecture
    {
        protected Architecture()
        {
        }

        public abstract int Bits { get; }
        public abstract string Name { get; }

        public static Architecture OfCurrentProcess
        {
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, so any size other than 4
            // yields x64.
            get { return IntPtr.Size == 4 ? new x86Architecture() : new x64Architecture(); }
        }

        public static Architecture BestThisMachineCanRun
        {
            get
            {
                // Returns x64 whatever the host machine is, without probing it.
                return new x64Architecture();
            }
        }

        public static Architecture Create(Type architectureType)
        {
            // The type needs a public parameterless constructor, and a type that is not an
            // Architecture fails at the cast with InvalidCastException.
            return (Architecture) Activator.CreateInstance(architectureType);
        }

        public static bool operator ==(Architecture left, Architecture right)
        {
            // Two nulls are equal, while null and non-null are not, and no member is read on a
            // null side.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return ReferenceEquals(left, right);

            // Compares exact runtime types, so a further subclass of x64Architecture would not
            // equal x64Architecture itself.
            return left.GetType() == right.GetType();
        }

        public static bool operator !=(Architecture left, Architecture right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            return GetType() == obj.GetType();
        }

        public override int GetHashCode()
        {
            // Hashing the type keeps equal instances, which share a type, in the same hash bucket.
            return GetType().GetHashCode();
        }
    }

    public class x86Architecture : Architecture
    {
        public override int Bits
        {
            get { return 32; }
        }

        public override string Name
        {
            get { return "x86"; }
        }
    }

    public class x64Architecture : Architecture
    {
        public override int Bits
        {
            get { return 64; }
        }

        public override string Name
        {
            get { return "x64"; }
        }
    }

    public class ARMv7Architecture : Architecture
    {
        public override int Bits
        {
            get { return 32; }
        }

        public override string Name
        {
            get { return "ARMv7"; }
        }
    }

    public class ARM64Architecture : Architecture
    {
        public override int Bits
        {
            get { return 64; }
        }

        public override string Name
        {
            get { return "ARM64"; }
        }
    }

    public class EmscriptenJavaScriptArchitecture : Architecture
    {
        public override int Bits
        {
            get { return 32; }
        }

        public override string Name
        {
            get { return "EmscriptenJavaScript"; }
        }
    }
}
