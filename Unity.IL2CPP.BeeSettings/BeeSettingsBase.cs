/*
 * Holds the settings both steps share: the raw argument list that the derived classes parse, the
 * tool path, a disabled switch that starts false, and a managed CLI path.
 */
using System.Collections.Generic;

namespace Unity.IL2CPP.BeeSettings
{
	public class BeeSettingsBase
	{
		List<string> m_Arguments = new List<string>();
		public List<string> Arguments { get { return m_Arguments; } set { m_Arguments = value; } }

		string m_ToolPath;
		public string ToolPath { get { return m_ToolPath; } set { m_ToolPath = value; } }

		bool m_Disabled = false;
		public bool Disabled { get { return m_Disabled; } set { m_Disabled = value; } }

		string m_ManagedCli;
		public string ManagedCli { get { return m_ManagedCli; } set { m_ManagedCli = value; } }
	}
}
