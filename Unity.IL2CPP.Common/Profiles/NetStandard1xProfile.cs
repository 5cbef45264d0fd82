/*
 * Groups the netstandard 1.0 to 1.6 profiles: seven concrete classes that differ only in the
 * Version they report. From that Version the shared base derives the names netstandard1.0 through
 * netstandard1.6 and the reference-assemblies folder. The netstandard 2 and .NET Framework shim
 * lists throw NotSupportedException as soon as they are read, while both netstandard 1 shim lists
 * are empty.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public abstract class NetStandard1xProfile : NetStandardProfile
	{
		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2
		{
			// This getter is not an iterator, so the exception is raised on property access itself
			// rather than on first enumeration.
			get { throw new System.NotSupportedException(); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2TypesMissingFromRuntimeProfile
		{
			get { throw new System.NotSupportedException(); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1
		{
			get { yield break; }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1TypesMissingFromRuntimeProfile
		{
			get { yield break; }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetFx
		{
			get { throw new System.NotSupportedException(); }
		}
	}

	public class NetStandard10Profile : NetStandard1xProfile
	{
		/// <summary>
		/// Two-part version, so the name reads netstandard1.0.
		/// </summary>
		public override System.Version Version
		{
			get { return new System.Version(1, 0); }
		}
	}

	public class NetStandard11Profile : NetStandard1xProfile
	{
		public override System.Version Version
		{
			get { return new System.Version(1, 1); }
		}
	}

	public class NetStandard12Profile : NetStandard1xProfile
	{
		public override System.Version Version
		{
			get { return new System.Version(1, 2); }
		}
	}

	public class NetStandard13Profile : NetStandard1xProfile
	{
		public override System.Version Version
		{
			get { return new System.Version(1, 3); }
		}
	}

	public class NetStandard14Profile : NetStandard1xProfile
	{
		public override System.Version Version
		{
			get { return new System.Version(1, 4); }
		}
	}

	public class NetStandard15Profile : NetStandard1xProfile
	{
		public override System.Version Version
		{
			get { return new System.Version(1, 5); }
		}
	}

	public class NetStandard16Profile : NetStandard1xProfile
	{
		public override System.Version Version
		{
			get { return new System.Version(1, 6); }
		}
	}
}
