using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Writes an object as XML under Application.persistentDataPath and reads it back; Load gives null
/// when there is no such file.
/// </summary>
public class SaveData
{
	public static void Save(object data, string fileName)
	{
		XmlSerializer serializer = new XmlSerializer(data.GetType());
		using (StreamWriter writer = new StreamWriter(Path.Combine(Application.persistentDataPath, fileName)))
		{
			serializer.Serialize(writer, data);
		}
	}

	public static object Load(string fileName, Type type)
	{
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (!File.Exists(path))
			return null;

		XmlSerializer serializer = new XmlSerializer(type);
		using (StreamReader reader = new StreamReader(path))
		{
			return serializer.Deserialize(reader);
		}
	}
}
