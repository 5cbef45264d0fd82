/*
 * Holds one shared instance of each built-in profile and resolves profiles by type or by
 * case-insensitive name. The first name lookup fills two tables by reflecting over every concrete
 * ProfileBase subclass in this assembly. A runtime profile is also a compile-time one, so it lands
 * in both tables. Extension methods find assembly files in a profile's search directories and join
 * its folders into a MONO_PATH value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NiceIO;

namespace Unity.IL2CPP.Common.Profiles
{
	public static class Profile
	{
		/// <summary>
		/// Created once at class initialization. Type and name lookups create separate instances,
		/// which still compare equal to these because ProfileBase equality goes by type.
		/// </summary>
		public static readonly RuntimeProfile Net45 = new Net45Profile();
		public static readonly RuntimeProfile UnityJit = new UnityJitProfile();
		public static readonly RuntimeProfile UnityAot = new UnityAotProfile();
		public static readonly RuntimeProfile UnityTiny = new UnityTinyProfile();

		public static readonly CompileTimeProfile Net471Api = new Net471ApiProfile();

		public static readonly NetStandardProfile Netstandard20 = new NetStandard20Profile();
		public static readonly NetStandardProfile Netstandard10 = new NetStandard10Profile();
		public static readonly NetStandardProfile Netstandard11 = new NetStandard11Profile();
		public static readonly NetStandardProfile Netstandard12 = new NetStandard12Profile();
		public static readonly NetStandardProfile Netstandard13 = new NetStandard13Profile();
		public static readonly NetStandardProfile Netstandard14 = new NetStandard14Profile();
		public static readonly NetStandardProfile Netstandard15 = new NetStandard15Profile();
		public static readonly NetStandardProfile Netstandard16 = new NetStandard16Profile();

		public static readonly CompileTimeProfile TinyStandard = new TinyStandardProfile();

		public static readonly CompileTimeProfile Empty = new EmptyApiProfile();

		/// <summary>
		/// Keys are lower-cased profile names. Both tables stay null until the first name lookup
		/// fills them.
		/// </summary>
		private static Dictionary<string, RuntimeProfile> _allRuntimeProfiles;
		private static Dictionary<string, CompileTimeProfile> _allCompileTimeProfiles;

		public static ProfileBase GetProfile(Type profileType)
		{
			return GetProfile<ProfileBase>(profileType);
		}

		public static T GetProfile<T>(Type profileType) where T : ProfileBase
		{
			// Creates a new instance on every call. A type that is not a T fails the cast with
			// InvalidCastException.
			return (T)Activator.CreateInstance(profileType);
		}

		public static CompileTimeProfile GetCompileTimeProfile(Type profileType)
		{
			return GetProfile<CompileTimeProfile>(profileType);
		}

		public static CompileTimeProfile GetCompileTimeProfile(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(nameof(name));

			CacheKnownProfilesIfNeeded();

			CompileTimeProfile profile;
			// Only the query is lower-cased here because the keys were lower-cased when cached, so
			// net45, Net45 and NET45 all find the same profile. For an unknown name, the error
			// message lists every known key.
			if (!_allCompileTimeProfiles.TryGetValue(name.ToLower(), out profile))
			{
				throw new ArgumentException("Unknown compile profile : " + name + ".  Available profiles were : " + _allCompileTimeProfiles.Keys.AggregateWithComma());
			}

			return profile;
		}

		public static RuntimeProfile GetRuntimeProfile(Type profileType)
		{
			return GetProfile<RuntimeProfile>(profileType);
		}

		public static RuntimeProfile GetRuntimeProfile(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(nameof(name));

			CacheKnownProfilesIfNeeded();

			RuntimeProfile profile;
			if (!_allRuntimeProfiles.TryGetValue(name.ToLower(), out profile))
			{
				throw new ArgumentException("Unknown runtime profile : " + name + ".  Available profiles were : " + _allRuntimeProfiles.Keys.AggregateWithComma());
			}

			return profile;
		}

		public static NPath FindAssemblyInSearchDirectories(this ProfileBase profile, string fileName)
		{
			foreach (var searchDirectory in profile.SearchDirectories)
			{
				var assemblyPath = searchDirectory.Combine(fileName);
				// The first match wins. SearchDirectories yields the profile folder before the
				// facades folder, so a file present in both resolves to the profile copy. Null
				// means no folder had the file.
				if (assemblyPath.FileExists())
					return assemblyPath;
			}

			return null;
		}

		public static bool ContainsFile(this ProfileBase profile, string fileName)
		{
			return FindAssemblyInSearchDirectories(profile, fileName) != null;
		}

		public static string GenerateMonoPathValue(this ProfileBase profile, bool includeExisting = false)
		{
			var pathSeparator = MonoInstall.MonoPathSeparator;
			var items = new List<string>();
			if (profile.HasProfilePath)
				items.Add(profile.ProfilePath.ToString());
			if (profile.HasFacadesPath)
				items.Add(profile.FacadesPath.ToString());

			var generatedValue = items.AggregateWith(pathSeparator);

			if (!includeExisting)
				return generatedValue;

			var existingValue = Environment.GetEnvironmentVariable("MONO_PATH");
			if (string.IsNullOrEmpty(existingValue))
				return generatedValue;

			// Avoids a leading separator when the profile contributes no folders. When both parts
			// are present, the profile's folders come first, then the existing value.
			if (string.IsNullOrEmpty(generatedValue))
				return existingValue;

			return generatedValue + pathSeparator + existingValue;
		}

		public static string FileNameFriendlyName(this ProfileBase profile)
		{
			// Only dots are removed, so netstandard2.0 becomes netstandard20.
			return profile.Name.Replace(".", "");
		}

		private static void CacheKnownProfilesIfNeeded()
		{
			if (_allRuntimeProfiles != null)
				return;

			IEnumerable<Type> allTypes;
			try
			{
				allTypes = typeof(Profile).GetTypeInfo().Assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				// When some types fail to load, the returned array holds null in their slots. The
				// null check below skips those slots, and the types that did load are still
				// scanned.
				allTypes = ex.Types;
			}

			_allRuntimeProfiles = new Dictionary<string, RuntimeProfile>();
			_allCompileTimeProfiles = new Dictionary<string, CompileTimeProfile>();

			foreach (var type in allTypes.Where(t => t != null && t.IsSubclassOf(typeof(ProfileBase))))
			{
				if (type.IsAbstract)
					continue;

				// Needs a public parameterless constructor. If a second profile's lower-cased name
				// matches an earlier one, Dictionary.Add throws ArgumentException.
				var prof = (ProfileBase)Activator.CreateInstance(type);
				if (prof is RuntimeProfile)
					_allRuntimeProfiles.Add(prof.Name.ToLower(), (RuntimeProfile)prof);
				if (prof is CompileTimeProfile)
					_allCompileTimeProfiles.Add(prof.Name.ToLower(), (CompileTimeProfile)prof);
			}
		}
	}
}
