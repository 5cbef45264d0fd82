/*
 * Runtime profile for JIT-compiled code, read from the unityjit folder under the Mono install's
 * profile root. It keeps the inherited Mono.Posix.dll dependency for System.Core.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
    public class UnityJitProfile : RuntimeProfile
    {
        public UnityJitProfile()
        {
        }

        public override string Name => "UnityJit";

        public override NPath ProfilePath => MonoInstall.RootProfileDirectory.Combine("unityjit");

        public override bool IsAotFriendly => false;

        public override IEnumerable<string> AdditionalManagedDefines
        {
            get
            {
                yield return "NET45";
                yield return "UNITY_JIT";
            }
        }

        /// <summary>
        /// Mirrors the managed defines, with NET_4_0 in place of NET45 for native code.
        /// </summary>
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
