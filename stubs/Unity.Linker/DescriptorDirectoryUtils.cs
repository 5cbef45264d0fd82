/*
 * Stand-in for the Unity.Linker library, which no registry here serves. It holds the runtime and
 * rule-set choices and finds the linker's descriptor folder for a profile under one descriptors
 * root: the UNITY_LINKER_DESCRIPTORS environment variable when set, else the descriptors folder of
 * the IL2CPP root. The folder is <root>/<profile>/<runtime>/<rule set>, all in lower case, for
 * example descriptors/unityaot/il2cpp/aggressivelink.
 */
using System;
using System.Collections.Generic;
using NiceIO;
using Unity.IL2CPP.Common;
using Unity.IL2CPP.Common.Profiles;

namespace Unity.Linker
{
    public enum DotnetRuntime
    {
        IL2CPP,
        Mono
    }

    public enum RuleSet
    {
        AggressiveLink,
        AggressiveLinkExperimental,
        ConservativeLink
    }

    public static class DescriptorDirectoryUtils
    {
        public static IEnumerable<NPath> DirectoriesFor(RuntimeProfile profile, DotnetRuntime runtime, RuleSet ruleSet)
        {
            var environmentOverride = Environment.GetEnvironmentVariable("UNITY_LINKER_DESCRIPTORS");
            var root = string.IsNullOrEmpty(environmentOverride) ? CommonPaths.Il2CppRoot.Combine("descriptors") : environmentOverride.ToNPath();
            yield return root.Combine(profile.FileNameFriendlyName().ToLower(), runtime.ToString().ToLower(), ruleSet.ToString().ToLower());
        }
    }
}
