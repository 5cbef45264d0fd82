/*
 * AOT-friendly runtime profile that reads the unityaot folder. It adds NET45 and UNITY_AOT for
 * managed code and NET_4_0 and UNITY_AOT for C++.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public class UnityAotProfile : RuntimeProfile
	{
		public override string Name
		{
			get { return "UnityAot"; }
		}

		public override NPath ProfilePath
		{
			get { return MonoInstall.RootProfileDirectory.Combine("unityaot"); }
		}

		public override IEnumerable<string> AdditionalManagedDefines
		{
			get
			{
				yield return "NET45";
				yield return "UNITY_AOT";
			}
		}

		public override bool IsAotFriendly
		{
			get { return true; }
		}

		public override IEnumerable<string> AdditionalCppDefines
		{
			get
			{
				yield return "NET_4_0";
				yield return "UNITY_AOT";
			}
		}

		/// <summary>
		/// Empty, unlike the base, which lists Mono.Posix.dll from the profile folder.
		/// </summary>
		public override IEnumerable<NPath> AdditionalSystemCoreDllDependencies
		{
			get { yield break; }
		}
	}
}
