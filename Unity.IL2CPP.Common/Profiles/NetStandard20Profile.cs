/*
 * Netstandard 2.0 compile profile. Its netstandard 2 shim lists are empty. It takes its
 * netstandard 1 and .NET Framework compatibility shims from version-specific folders that
 * NetStandardInstall resolves.
 */
using System.Collections.Generic;
using NiceIO;
using System;

namespace Unity.IL2CPP.Common.Profiles
{
	public class NetStandard20Profile : NetStandardProfile
	{
		/// <summary>
		/// The version has three parts, but Name keeps only major and minor, giving netstandard2.0.
		/// </summary>
		public override Version Version => new Version(2, 0, 0);

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2
		{
			get { yield break; }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2TypesMissingFromRuntimeProfile
		{
			get { yield break; }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1
		{
			get
			{
				// Every .dll in that folder is returned, so adding a shim file there adds a
				// reference.
				return NetStandardInstall.NetStandard1CompatShimsDirectoryFor(Version).Files("*.dll");
			}
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1TypesMissingFromRuntimeProfile
		{
			get { yield break; }
		}

		public override IEnumerable<NPath> CompatibilityReferencesForNetFx
		{
			get { return NetStandardInstall.FrameworkCompatShimsDirectoryFor(Version).Files("*.dll"); }
		}
	}
}
