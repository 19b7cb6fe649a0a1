using System.IO;

namespace DataManagement
{
	/// <summary>
	/// Saves and loads data files under the persistent data path, in the serializer's binary
	/// format. Paths are relative to IOUtils.DataPath; their directory must exist.
	/// </summary>
	public class DocsDataManager
	{
		protected void SaveData<T>(string relativePath, T data)
		{
			byte[] bytes = Serializer.Serialize(data);

			if (bytes != null)
			{
				File.WriteAllBytes(IOUtils.DataPath + relativePath, bytes);
			}
		}

		/// <summary>
		/// Null (default) when the file is missing or cannot be read as a T.
		/// </summary>
		protected T LoadData<T>(string relativePath)
		{
			string path = IOUtils.DataPath + relativePath;

			if (!File.Exists(path))
			{
				return default(T);
			}

			return Serializer.Deserialize<T>(File.ReadAllBytes(path));
		}
	}
}
