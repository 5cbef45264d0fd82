/*
 * Defines a profile that names no folder and no symbols. Its path is null and both path flags are
 * false. The reference, define, compiler-argument and compatibility overrides shown return empty
 * sequences, and F# and Windows Runtime support are off.
 */
using System.Collections.Generic;
using System.Linq;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public class EmptyApiProfile : CompileTimeProfile
	{
		public override IEnumerable<string> AdditionalManagedDefines
		{
			get { return Enumerable.Empty<string>(); }
		}

		public override string Name
		{
			get { return "Empty"; }
		}

		public override NPath ProfilePath
		{
			get { return null; }
		}

		/// <summary>
		/// With both flags false, SearchDirectories and GenerateMonoPathValue never read the null
		/// ProfilePath, so a mono path built from this profile has no entries of its own.
		/// </summary>
		public override bool HasProfilePath
		{
			get { return false; }
		}

		public override bool HasFacadesPath
		{
			get { return false; }
		}

		public override IEnumerable<NPath> DefaultReferences
		{
			get { return Enumerable.Empty<NPath>(); }
		}

		public override IEnumerable<string> AdditionalMonoCSharpCompilerArguments
		{
			get { return Enumerable.Empty<string>(); }
		}

		public override bool SupportsFSharp
		{
			get { return false; }
		}

		public override bool SupportsWindowsRuntime
		{
			get { return false; }
		}

		public override IEnumerable<NPath> AllReferences
		{
			get { return Enumerable.Empty<NPath>(); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2
		{
			get { return Enumerable.Empty<NPath>(); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2TypesMissingFromRuntimeProfile
		{
			get { return Enumerable.Empty<NPath>(); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1
		{
			get { return Enumerable.Empty<NPath>(); }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1TypesMissingFromRuntimeProfile
		{
			get { return Enumerable.Empty<NPath>(); }
		}
	}
}
