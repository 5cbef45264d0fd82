/*
 * Runtime profile for ahead-of-time compiled code, read from the unityaot folder under the Mono
 * install's profile root.
 */
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
    public class UnityAotProfile : RuntimeProfile
    {
        public UnityAotProfile()
        {
        }

        public override string Name => "UnityAot";

        public override NPath ProfilePath => MonoInstall.RootProfileDirectory.Combine("unityaot");

        public override bool IsAotFriendly => true;

        public override IEnumerable<string> AdditionalManagedDefines
        {
            get
            {
                yield return "NET45";
                yield return "UNITY_AOT";
            }
        }

        /// <summary>
        /// Native code gets NET_4_0 while managed code gets NET45, and both get UNITY_AOT.
        /// </summary>
        public override IEnumerable<string> AdditionalCppDefines
        {
            get
            {
                yield return "NET_4_0";
                yield return "UNITY_AOT";
            }
        }

        /// <summary>
        /// Replaces the inherited Mono.Posix.dll entry with an empty sequence, so this profile adds
        /// no extra System.Core dependency.
        /// </summary>
        public override IEnumerable<NPath> AdditionalSystemCoreDllDependencies
        {
            get
            {
                yield break;
            }
        }
    }
}
