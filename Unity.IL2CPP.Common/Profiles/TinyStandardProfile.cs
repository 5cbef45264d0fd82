/*
 * Compile profile with a single netstandard.dll reference kept in a TinyStandard folder, under a
 * given root or under a default build profiles directory. Its path flags are false, so it
 * contributes no search directories or mono path entries, and mcs, F# and Windows Runtime support
 * are off. Its netstandard 1 and .NET Framework shim lists and both missing-type lists throw
 * NotSupportedException on access, while the netstandard 2 shim list is empty.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public class TinyStandardProfile : CompileTimeProfile
	{
		public const string AssemblyName = "netstandard";

		private readonly NPath _rootLocation;

		/// <summary>
		/// The parameterless constructor lets the reflection scan and Activator-based lookups
		/// create the profile with the default root.
		/// </summary>
		public TinyStandardProfile()
		{
			_rootLocation = null;
		}

		public TinyStandardProfile(NPath rootLocation)
		{
			_rootLocation = rootLocation;
		}

		/// <summary>
		/// A null root passed to the other constructor also falls back to the default.
		/// </summary>
		NPath  RootLocation => _rootLocation != null ? _rootLocation : CommonPaths.Il2CppBuild.Profiles;

		public override string Name
		{
			get { return AssemblyName; }
		}

		/// <summary>
		/// Checks for the single reference file rather than the folder, so an existing but empty
		/// TinyStandard folder counts as unavailable.
		/// </summary>
		public override bool Available
		{
			get { return ProfilePath.Combine("netstandard.dll").FileExists(); }
		}

		public override NPath ProfilePath
		{
			get { return RootLocation.Combine("TinyStandard"); }
		}

		public override NPath FacadesPath
		{
			get { throw new System.NotSupportedException(); }
		}

		public override bool HasProfilePath
		{
			get { return false; }
		}

		public override bool HasFacadesPath
		{
			get { return false; }
		}

		public override IEnumerable<string> AdditionalManagedDefines
		{
			get
			{
				return new[] { "TINY_STANDARD" };
			}
		}

		public override IEnumerable<NPath> MinimumReferences
		{
			get { return DefaultReferences; }
		}

		public override IEnumerable<NPath> DefaultReferences
		{
			get
			{
				return new[] { ProfilePath.Combine("netstandard.dll") };
			}
		}

		public override IEnumerable<NPath> AllReferences
		{
			get { return DefaultReferences; }
		}

		public override bool SupportsMcs
		{
			get { return false; }
		}

		public override bool SupportsFSharp
		{
			get { return false; }
		}

		public override bool SupportsWindowsRuntime
		{
			get { return false; }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2
		{
			get { yield break; }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetFx
		{
			get { throw new System.NotSupportedException(this.Name + " is so much smaller that it's probably not a good idea to try and be compatible with netfx compiled assemblies."); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1
		{
			get { throw new System.NotSupportedException("It's not a priority to be compatible with ns1 compiled assemblies"); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1TypesMissingFromRuntimeProfile
		{
			get { throw new System.NotSupportedException(); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2TypesMissingFromRuntimeProfile
		{
			get { throw new System.NotSupportedException(); }
		}
	}
}
