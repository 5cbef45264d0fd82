/*
 * Describes the code-to-C++ conversion step. It keeps three source directories set together from
 * one root, an assembly dependency list, and read-only views parsed from the inherited argument
 * list. Each view strips any leading dashes and matches a case-sensitive name, so "-name",
 * "--name" and "name" are treated alike. The views are marked JsonIgnore, so the JSON keeps only
 * the raw arguments and the parsed values are worked out again after loading.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Unity.IL2CPP.BeeSettings
{
	public class BeeSettingsIl2Cpp : BeeSettingsBase
	{
		string m_External;
		public string External { get { return m_External; } set { m_External = value; } }
		string m_LibIl2Cpp;
		public string LibIl2Cpp { get { return m_LibIl2Cpp; } set { m_LibIl2Cpp = value; } }
		string m_LibMono;
		public string LibMono { get { return m_LibMono; } set { m_LibMono = value; } }
		List<string> m_Il2CppAssemblyWithDeps = new List<string>();
		public List<string> Il2CppAssemblyWithDeps { get { return m_Il2CppAssemblyWithDeps; } set { m_Il2CppAssemblyWithDeps = value; } }

		[JsonIgnore]
		public string OutputPath
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("outputpath="))
					{
						// The split runs on the untrimmed argument, but the dashes come before
						// '=', so index 1 is still the value. Surrounding quotes are then removed:
						// --outputpath="C:/out" gives C:/out. The first matching argument wins,
						// and null means none matched.
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		[JsonIgnore]
		public string GeneratedCppDir
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("generatedcppdir="))
					{
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		[JsonIgnore]
		public bool CompileCpp
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					// An exact match, so --compile-cpp gives true but compile-cpp=true does not.
					if (trimmedArgument == "compile-cpp")
						return true;
				}
				return false;
			}
		}

		[JsonIgnore]
		public string DotNetProfile
		{
			get
			{
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("dotnetprofile="))
					{
						string[] splits = argument.Split('=');
						return splits[1].Trim('\"');
					}
				}
				return null;
			}
		}

		public void SetIl2CppRoot(string root)
		{
			LibIl2Cpp = System.IO.Path.Combine(root, "libil2cpp");
			External = System.IO.Path.Combine(root, "external");
			LibMono = System.IO.Path.Combine(root, "libmono");
		}

		[JsonIgnore]
		public IEnumerable<string> InputDirectories
		{
			get
			{
				// An iterator: nothing is read until it is enumerated, each enumeration rescans
				// the current Arguments, and every match is yielded in argument order, repeats
				// included.
				foreach (var argument in Arguments)
				{
					var trimmedArgument = argument.TrimStart('-');
					if (trimmedArgument.StartsWith("directory="))
					{
						string[] splits = argument.Split('=');
						yield return splits[1].Trim('\"');
					}
				}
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
				}
			}
		}
	}
}
