/*
 * Describes a library that code is compiled against: its extra managed preprocessor symbols, extra
 * Mono C# compiler arguments, F# and Windows Runtime support flags, and the assembly files to
 * reference at minimum, default and full levels, plus shim sets for netstandard and .NET Framework
 * compatibility. The default lists build paths from ProfilePath and FacadesPath, which subclasses
 * supply. The iterator getters read those paths only when enumerated, so a subclass whose path
 * getter throws fails at enumeration rather than at property access.
 */
using System.Collections.Generic;
using System.Linq;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public abstract class CompileTimeProfile : ProfileBase
	{
		public abstract IEnumerable<string> AdditionalManagedDefines { get; }

		public virtual IEnumerable<string> AdditionalMonoCSharpCompilerArguments
		{
			get
			{
				// Each argument is yielded as its own element, so callers get two separate strings
				// rather than one command line.
				yield return "-sdk:4.6";
				yield return "-langversion:6";
			}
		}

		public virtual bool SupportsFSharp
		{
			get { return true; }
		}

		public virtual bool SupportsWindowsRuntime
		{
			get { return true; }
		}

		public virtual IEnumerable<NPath> DefaultReferences
		{
			get
			{
				yield return ProfilePath.Combine("mscorlib.dll");
				yield return ProfilePath.Combine("System.dll");
				yield return ProfilePath.Combine("System.Core.dll");
				yield return ProfilePath.Combine("System.Runtime.Serialization.dll");
				yield return ProfilePath.Combine("System.Xml.dll");
				yield return ProfilePath.Combine("System.Xml.Linq.dll");
			}
		}

		public virtual IEnumerable<NPath> AllReferences
		{
			// Keeps each .dll in the profile folder whose base name is exactly mscorlib or begins
			// with System, compared case-sensitively: System.Xml.dll stays and Mono.Security.dll
			// is dropped.
			get { return ProfilePath.Files("*.dll").Where(f => f.FileNameWithoutExtension == "mscorlib" || f.FileNameWithoutExtension.StartsWith("System")); }
		}

		public virtual IEnumerable<NPath> MinimumReferences
		{
			get { yield return ProfilePath.Combine("mscorlib.dll"); }
		}

		public virtual IEnumerable<NPath> CompatibilityReferencesForNetStandard2
		{
			get { yield return FacadesPath.Combine("netstandard.dll"); }
		}

		public virtual IEnumerable<NPath> CompatibilityReferencesForNetStandard2TypesMissingFromRuntimeProfile
		{
			get
			{
				yield return FacadesPath.Combine("System.Threading.Overlapped.dll");
				yield return FacadesPath.Combine("System.Security.SecureString.dll");
				yield return FacadesPath.Combine("System.Runtime.Serialization.Primitives.dll");
			}
		}

		public virtual IEnumerable<NPath> CompatibilityReferencesForNetStandard1
		{
			// Returns whatever .dll files sit in the facades folder rather than a fixed list.
			get { return FacadesPath.Files("*.dll"); }
		}

		public virtual IEnumerable<NPath> CompatibilityReferencesForNetStandard1TypesMissingFromRuntimeProfile
		{
			get
			{
				yield return FacadesPath.Combine("System.Security.Cryptography.Algorithms.dll");
				yield return FacadesPath.Combine("System.Runtime.InteropServices.RuntimeInformation.dll");
			}
		}

		public virtual IEnumerable<NPath> CompatibilityReferencesForNetFx
		{
			get { yield break; }
		}
	}
}
