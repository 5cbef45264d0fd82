/*
 * Runtime profiles search both the profile folder and its facades, carry an AOT flag, and may add
 * C++ preprocessor symbols; the default adds none.
 */
using System.Collections.Generic;

namespace Unity.IL2CPP.Common.Profiles
{
	public abstract class RuntimeProfile : CompileTimeProfile
	{
		public abstract bool IsAotFriendly { get; }

		public override bool HasProfilePath
		{
			get { return true; }
		}

		public override bool HasFacadesPath
		{
			get { return true; }
		}

		public virtual IEnumerable<string> AdditionalCppDefines
		{
			get { yield break; }
		}
	}
}
