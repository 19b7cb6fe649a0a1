using UnityEngine;

namespace DataManagement
{
	/// <summary>
	/// Loads data shipped as XML text resources (src/Resources), in the serializer's XML format.
	/// </summary>
	public class XMLResourcesDataManager
	{
		/// <summary>
		/// The path is relative to Resources, without extension. Null (default) when the
		/// resource is missing or cannot be read as a T.
		/// </summary>
		protected T LoadData<T>(string resourcePath)
		{
			TextAsset textAsset = Resources.Load(resourcePath) as TextAsset;

			if (textAsset == null)
			{
				return default(T);
			}

			return Serializer.DeserializeXML<T>(textAsset.bytes);
		}
	}
}
