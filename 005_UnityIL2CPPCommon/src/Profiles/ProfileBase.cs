/*
 * Defines the shared shape of a library profile: its name, its assembly folder, an optional
 * facades folder and extra system dependencies. Derived profiles supply the name and the path
 * flags. The defaults here derive availability, the facades location and the search directories
 * from ProfilePath. Equality treats any two profiles of the same runtime type as one profile.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
    public abstract class ProfileBase
    {
        public abstract string Name { get; }
        public abstract NPath ProfilePath { get; }
        public abstract bool HasProfilePath { get; }
        public abstract bool HasFacadesPath { get; }

        public virtual NPath FacadesPath => ProfilePath.Combine("Facades");

        /// <summary>
        /// The global:: prefix is needed because this property is itself named MonoInstall and
        /// would otherwise hide the type of that name.
        /// </summary>
        public virtual MonoInstallationBase MonoInstall => global::Unity.IL2CPP.Common.MonoInstall.BleedingEdge;

        /// <summary>
        /// Availability is only a directory-existence check on ProfilePath.
        /// </summary>
        public virtual bool Available => ProfilePath.Exists();

        public virtual bool SupportsMcs => true;

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Profiles are compared by their type only.
            return GetType() == obj.GetType();
        }

        /// <summary>
        /// Hashing on the type keeps the hash code consistent with Equals, so profiles work as
        /// dictionary or set keys.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        public static bool operator ==(ProfileBase left, ProfileBase right)
        {
            // Two nulls give true and one null gives false; ReferenceEquals avoids recursing into
            // this operator.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return ReferenceEquals(left, right);

            // Profiles are compared by their type only.
            return left.GetType() == right.GetType();
        }

        public static bool operator !=(ProfileBase left, ProfileBase right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Yields ProfilePath, then FacadesPath, each only when its flag is set; with both flags
        /// false the sequence is empty.
        /// </summary>
        public virtual IEnumerable<NPath> SearchDirectories
        {
            get
            {
                if (HasProfilePath)
                    yield return ProfilePath;
                if (HasFacadesPath)
                    yield return FacadesPath;
                yield break;
            }
        }

        /// <summary>
        /// Yields a path under ProfilePath without checking that the file exists; derived profiles
        /// override this to change the list.
        /// </summary>
        public virtual IEnumerable<NPath> AdditionalSystemDllDependencies
        {
            get
            {
                yield return ProfilePath.Combine("Mono.Security.dll");
            }
        }

        public virtual IEnumerable<NPath> AdditionalSystemCoreDllDependencies
        {
            get
            {
                yield return ProfilePath.Combine("Mono.Posix.dll");
            }
        }
    }
}
