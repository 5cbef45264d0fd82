/*
 * Describes a compile-only profile built around a single netstandard.dll in a TinyStandard folder,
 * rooted either at a given location or at the default profiles directory. It has no search folders
 * or facades and references only that one assembly. It adds the TINY_STANDARD define and throws
 * NotSupportedException for most compatibility reference sets.
 */
using System;
using System.Collections.Generic;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
    public class TinyStandardProfile : CompileTimeProfile
    {
        public const string AssemblyName = "netstandard";

        private readonly NPath _rootLocation;

        public TinyStandardProfile() : this(null)
        {
        }

        /// <summary>
        /// A null root is allowed; RootLocation then falls back to the default profiles directory
        /// on each access.
        /// </summary>
        public TinyStandardProfile(NPath rootLocation)
        {
            _rootLocation = rootLocation;
        }

        private NPath RootLocation
        {
            get { return _rootLocation != null ? _rootLocation : CommonPaths.Il2CppBuild.Profiles; }
        }

        public override string Name => AssemblyName;

        /// <summary>
        /// Unlike the base directory check, this needs the assembly file itself: with root R it
        /// tests R/TinyStandard/netstandard.dll.
        /// </summary>
        public override bool Available => ProfilePath.Combine(string.Format("{0}.dll", AssemblyName)).FileExists();

        public override NPath ProfilePath => RootLocation.Combine("TinyStandard");

        /// <summary>
        /// Reading this throws, but HasFacadesPath is false, so the inherited SearchDirectories
        /// never reads it.
        /// </summary>
        public override NPath FacadesPath => throw new NotSupportedException();

        /// <summary>
        /// With both flags false, the inherited SearchDirectories yields nothing.
        /// </summary>
        public override bool HasProfilePath => false;

        public override bool HasFacadesPath => false;

        public override IEnumerable<string> AdditionalManagedDefines => new[] { "TINY_STANDARD" };

        /// <summary>
        /// The minimum, default and all reference sets are the same single-assembly list, built
        /// anew on each read.
        /// </summary>
        public override IEnumerable<NPath> MinimumReferences => DefaultReferences;

        public override IEnumerable<NPath> DefaultReferences => new NPath[] { ProfilePath.Combine(string.Format("{0}.dll", AssemblyName)) };

        public override IEnumerable<NPath> AllReferences => DefaultReferences;

        public override bool SupportsMcs => false;

        public override bool SupportsFSharp => false;

        public override bool SupportsWindowsRuntime => false;

        public override IEnumerable<NPath> CompatibilityReferencesForNetFx
        {
            get { throw new NotSupportedException(string.Format("{0} is so much smaller that it's probably not a good idea to try and be compatible with netfx compiled assemblies.", Name)); }
        }

        public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1
        {
            get { throw new NotSupportedException("It's not a priority to be compatible with ns1 compiled assemblies"); }
        }

        public override IEnumerable<NPath> CompatibilityReferencesForNetStandard1TypesMissingFromRuntimeProfile
        {
            get { throw new NotSupportedException(); }
        }

        public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2TypesMissingFromRuntimeProfile
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Unlike the other compatibility sets, this one returns an empty sequence instead of
        /// throwing.
        /// </summary>
        public override IEnumerable<NPath> CompatibilityReferencesForNetStandard2
        {
            get { yield break; }
        }
    }
}
