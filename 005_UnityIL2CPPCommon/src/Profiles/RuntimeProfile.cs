/*
 * Base for profiles that code runs on: both the assembly and facades folders are searched, and
 * each subtype states its AOT suitability.
 */
using System.Collections.Generic;

namespace Unity.IL2CPP.Common.Profiles
{
    public abstract class RuntimeProfile : CompileTimeProfile
    {
        public override bool HasProfilePath => true;

        public override bool HasFacadesPath => true;

        /// <summary>
        /// Empty by default; subtypes add native defines.
        /// </summary>
        public virtual IEnumerable<string> AdditionalCppDefines
        {
            get
            {
                yield break;
            }
        }

        public abstract bool IsAotFriendly { get; }
    }
}
