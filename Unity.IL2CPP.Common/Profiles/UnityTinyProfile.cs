/*
 * AOT-friendly runtime profile of the tiny runtime, read from the unitytiny folder under the Mono
 * install's profile root. It adds UNITY_TINY for managed code. The linker does not strip for this
 * profile, so the builder picks no descriptor directories for it.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public class UnityTinyProfile : RuntimeProfile
	{
		public override string Name
		{
			get { return "UnityTiny"; }
		}

		public override NPath ProfilePath
		{
			get { return MonoInstall.RootProfileDirectory.Combine("unitytiny"); }
		}

		public override IEnumerable<string> AdditionalManagedDefines
		{
			get { yield return "UNITY_TINY"; }
		}

		public override bool IsAotFriendly
		{
			get { return true; }
		}
	}
}
