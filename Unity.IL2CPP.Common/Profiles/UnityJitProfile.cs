/*
 * Runtime profile that reads the unityjit folder and is not AOT friendly. It pairs NET45 with
 * UNITY_JIT for managed code and NET_4_0 with UNITY_JIT for C++, and it keeps the base
 * Mono.Security.dll and Mono.Posix.dll extra dependencies.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public class UnityJitProfile : RuntimeProfile
	{
		public override string Name
		{
			get { return "UnityJit"; }
		}

		public override NPath ProfilePath
		{
			get { return MonoInstall.RootProfileDirectory.Combine("unityjit"); }
		}

		public override IEnumerable<string> AdditionalManagedDefines
		{
			get
			{
				yield return "NET45";
				yield return "UNITY_JIT";
			}
		}

		public override bool IsAotFriendly
		{
			get { return false; }
		}

		public override IEnumerable<string> AdditionalCppDefines
		{
			get
			{
				yield return "NET_4_0";
				yield return "UNITY_JIT";
			}
		}
	}
}
