/*
 * Describes the assembly-stripping step. It keeps dependency and descriptor-directory lists and a
 * test switch, plus read-only views parsed from the inherited argument list. Each view strips
 * leading dashes and then matches a name, and several accept both a long and a one-letter form.
 * SortArguments is the only member that changes Arguments: it moves the link XML arguments to the
 * end. LinkXmlFiles reads those same arguments.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Unity.IL2CPP.BeeSettings
{
	public class BeeSettingsUnityLinker : BeeSettingsBase
	{
		List<string> m_InputAssembliesWithDeps = new List<string>();
		public List<string> InputAssembliesWithDeps { get { return m_InputAssembliesWithDeps; } set { m_InputAssembliesWithDeps = value; } }

		List<string> m_LinkerAssemblyWithDeps = new List<string>();
		public List<string> LinkerAssemblyWithDeps { get { return m_LinkerAssemblyWithDeps; } set { m_LinkerAssemblyWithDeps = value; } }
		bool m_SimulateNoChangeTest = false;
		public bool SimulateNoChangeTest { get { return m_SimulateNoChangeTest; } set { m_SimulateNoChangeTest = value; } }

		List<string> m_DescriptorDirectories = new List<string>();
		public List<string> DescriptorDirectories { get { return m_DescriptorDirectories; } set { m_DescriptorDirectories = value; } }

		public void SortArguments()
		{
			// Arguments are split in one pass into link XML arguments and all others.
			var sortedNonIncludeArguments = new List<string>();
			var sortedIncludeArguments = new List<string>();
			foreach (var argument in Arguments)
			{
				var trimmedArgument = argument.TrimStart('-');
				// these ones need to go at the end
				if (trimmedArgument.StartsWith("include-link-xml=") || trimmedArgument.StartsWith("x="))
					sortedIncludeArguments.Add(argument);
				else
					sortedNonIncludeArguments.Add(argument);
			}
			// Only the link XML group is sorted, by the whole string including its dashes; the
			// other arguments keep their original relative order. For example, [--x=b.xml,
			// --out=o, --include-link-xml=a.xml] becomes [--out=o, --include-link-xml=a.xml,
			// --x=b.xml].
			sortedIncludeArguments.Sort();
			sortedNonIncludeArguments.AddRange(sortedIncludeArguments);
			// A new list replaces the old one, so a reference to the previous Arguments list keeps
			// the unsorted order.
			Arguments = sortedNonIncludeArguments;
		}

		[JsonIgnore]
		public string Profile
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					// The same switch that BeeSettingsIl2Cpp.DotNetProfile reads, so both steps
					// can share one profile argument.
					if (trimmedArgument.StartsWith("dotnetprofile="))
					{
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		[JsonIgnore]
		public string Runtime
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("dotnetruntime="))
					{
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		[JsonIgnore]
		public string RuleSet
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("rule-set="))
					{
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		[JsonIgnore]
		public bool IncludeProfileSearchDirs
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					// An exact match, so the switch only counts when it stands alone with no
					// value.
					if (trimmedArgument == "include-profile-search-dirs")
						return true;
				}
				return false;
			}
		}

		[JsonIgnore]
		public string OutputPath
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					// The long and short forms count the same, and whichever argument comes first
					// wins, so --o=a followed by --out=b gives a.
					if (trimmedArgument.StartsWith("out=")
						|| trimmedArgument.StartsWith("o="))
					{
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		[JsonIgnore]
		public string EngineModulesAssetFile
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("engine-modules-asset-file="))
					{
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		[JsonIgnore]
		public string EditorDataFile
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("editor-data-file="))
					{
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		[JsonIgnore]
		public IEnumerable<string> InputAssemblies
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("assembly="))
					{
						string[] splits = argument.Split('=');
						yield return splits[1].Trim('\"');
					}
					// A separate check from the one above. No argument can start with both
					// "assembly=" and "a=", so each argument yields at most once.
					if (trimmedArgument.StartsWith("a="))
					{
						string[] splits = argument.Split('=');
						yield return splits[1].Trim('\"');
					}
				}
			}
		}

		[JsonIgnore]
		public IEnumerable<string> SearchDirectories
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					// "d=" is the short form. Every match is yielded lazily in argument order.
					if (trimmedArgument.StartsWith("search-directory=")
						|| trimmedArgument.StartsWith("d="))
					{
						string[] splits = argument.Split('=');
						yield return splits[1].Trim('\"');
					}
				}
			}
		}

		[JsonIgnore]
		public IEnumerable<string> IncludeDirectories
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("include-directory="))
					{
						string[] splits = argument.Split('=');
						yield return splits[1].Trim('\"');
					}
				}
			}
		}

		[JsonIgnore]
		public IEnumerable<string> LinkXmlFiles
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					// After SortArguments these arguments come last and in sorted order, so this
					// view then yields them sorted.
					if (trimmedArgument.StartsWith("include-link-xml=")
						|| trimmedArgument.StartsWith("x="))
					{
						string[] splits = argument.Split('=');
						yield return splits[1].Trim('\"');
					}
				}
			}
		}
	}
}
