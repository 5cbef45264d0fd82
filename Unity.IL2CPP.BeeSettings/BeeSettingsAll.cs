/*
 * Holds the whole pipeline configuration and moves it to and from JSON with Newtonsoft.Json. It
 * has one managed CLI path and one settings object for each of the two steps. Serialize writes the
 * object to a fixed file name and returns that path, which Deserialize can read back; both ways of
 * loading parse through DeserializeString.
 */
using Newtonsoft.Json;
using System.IO;

namespace Unity.IL2CPP.BeeSettings
{
	public class BeeSettingsAll
	{
		string m_BuilderManagedCli;
		public string BuilderManagedCli { get { return m_BuilderManagedCli; } set { m_BuilderManagedCli = value; } }

		BeeSettingsUnityLinker m_UnityLinker = new BeeSettingsUnityLinker();
		public BeeSettingsUnityLinker UnityLinker { get { return m_UnityLinker; } }

		BeeSettingsIl2Cpp m_Il2Cpp = new BeeSettingsIl2Cpp();
		public BeeSettingsIl2Cpp Il2Cpp { get { return m_Il2Cpp; } }

		public string Serialize(string outputDirectory)
		{
			var deploymentFile = Path.Combine(outputDirectory, "bee_settings.json");
			// StreamWriter replaces any file of that name, and properties marked JsonIgnore are
			// left out of the JSON.
			using (var file = new StreamWriter(deploymentFile))
			{
				file.Write(JsonConvert.SerializeObject(this));
			}
			return deploymentFile;
		}
		public static BeeSettingsAll Deserialize(string inputFile)
		{
			BeeSettingsAll result;
			// FileMode.Open throws if the file does not exist rather than creating it; the file is
			// opened for reading only.
			using (var file = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
			{
				using (var reader = new StreamReader(file))
				{
					result = DeserializeString(reader.ReadToEnd());
				}
			}
			return result;
		}

		public static BeeSettingsAll DeserializeString(string jsonString)
		{
			return JsonConvert.DeserializeObject<BeeSettingsAll>(jsonString);
		}
	}
}
