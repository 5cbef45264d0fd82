/*
 * Runtime profile that reads assemblies from the 4.5 folder under the Mono install's profile root.
 * It is not marked AOT friendly, and it adds NET_4_0 for C++ code and NET45 for managed code.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public class Net45Profile : RuntimeProfile
	{
		public override string Name
		{
			get { return "Net45"; }
		}

		public override NPath ProfilePath
		{
			get { return MonoInstall.RootProfileDirectory.Combine("4.5"); }
		}

		public override bool IsAotFriendly
		{
			get { return false; }
		}

		public override IEnumerable<string> AdditionalCppDefines
		{
			get { yield return "NET_4_0"; }
		}

		public override IEnumerable<string> AdditionalManagedDefines
		{
			get { yield return "NET45"; }
		}
	}
}
