/*
 * Root of all profiles. It holds a name, a profile folder with a Facades subfolder by default, and
 * a Mono installation, which is MonoInstall.BleedingEdge unless overridden. Identity goes by
 * concrete type, so any two instances of the same class are equal and hash alike.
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

		public virtual NPath FacadesPath
		{
			get { return ProfilePath.Combine("Facades"); }
		}

		public virtual MonoInstallationBase MonoInstall
		{
			get { return Unity.IL2CPP.Common.MonoInstall.BleedingEdge; }
		}

		public abstract bool HasFacadesPath { get; }

		public virtual bool Available
		{
			get { return ProfilePath.Exists(); }
		}

		public virtual bool SupportsMcs
		{
			get { return true; }
		}

		/// <summary>
		/// Each folder is included only when its flag is true, so subclasses whose path getters
		/// throw or return null set the flags to false.
		/// </summary>
		public virtual IEnumerable<NPath> SearchDirectories
		{
			get
			{
				if (HasProfilePath)
					yield return ProfilePath;
				if (HasFacadesPath)
					yield return FacadesPath;
			}
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Constructor arguments are ignored here, so two TinyStandardProfile instances with
		/// different roots are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			return GetType() == obj.GetType();
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}

		/// <summary>
		/// The object casts keep these null checks from calling this operator again.
		/// </summary>
		public static bool operator ==(ProfileBase left, ProfileBase right)
		{
			if ((object)left == null || (object)right == null)
				return ReferenceEquals(left, right);

			return left.GetType() == right.GetType();
		}

		public static bool operator !=(ProfileBase left, ProfileBase right)
		{
			return !(left == right);
		}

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
