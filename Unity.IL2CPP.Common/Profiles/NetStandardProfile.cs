/*
 * Base for netstandard compile profiles. These take their references from a reference-assemblies
 * folder chosen by Version rather than from a Mono profile folder.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public abstract class NetStandardProfile : CompileTimeProfile
	{
		public abstract System.Version Version { get; }

		/// <summary>
		/// ProfilePath throws for these profiles, so both flags are false. This keeps
		/// SearchDirectories empty, which makes FindAssemblyInSearchDirectories return null and
		/// leaves the generated mono path empty.
		/// </summary>
		public override bool HasProfilePath
		{
			get { return false; }
		}

		public override bool HasFacadesPath
		{
			get { return false; }
		}

		public override NPath ProfilePath
		{
			get { throw new System.NotSupportedException(); }
		}

		public override IEnumerable<string> AdditionalManagedDefines
		{
			get
			{
				yield break;
			}
		}

		public override string Name
		{
			get { return "netstandard" + VersionMajorMinorOnly; }
		}

		public override bool Available
		{
			get
			{
				return NetStandardInstall.ReferenceAssembliesDirectoryFor(Version).Exists();
			}
		}

		/// <summary>
		/// The minimum, default and full reference lists are all the same set: every .dll in the
		/// version's reference-assemblies folder.
		/// </summary>
		public override IEnumerable<NPath> MinimumReferences
		{
			get { return DefaultReferences; }
		}

		public override IEnumerable<NPath> DefaultReferences
		{
			get
			{
				return NetStandardInstall.ReferenceAssembliesDirectoryFor(Version).Files("*.dll");
			}
		}

		public override IEnumerable<NPath> AllReferences
		{
			get { return DefaultReferences; }
		}

		public string VersionMajorMinorOnly => $"{Version.Major}.{Version.Minor}";
	}
}
