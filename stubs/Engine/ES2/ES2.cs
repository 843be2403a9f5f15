// Stand-in for Easy Save 2 (ES2): each key saved as its own JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class ES2Settings
{
	public ES2.SaveLocation saveLocation = ES2.SaveLocation.File;
}

public static class ES2
{
	public enum SaveLocation { File }

	static string Folder { get { return Path.Combine(Application.persistentDataPath, "ES2"); } }

	static string PathOf(string identifier)
	{
		return Path.Combine(Folder, Uri.EscapeDataString(identifier) + ".json");
	}

	/// <summary>
	/// Here the settings argument is ignored by every method; in Easy Save 2 it can choose the save
	/// location and other options.
	/// </summary>
	public static void Save<T>(T data, string identifier, ES2Settings settings = null)
	{
		string file = PathOf(identifier);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, JsonSerializer.Serialize(data));
	}

	public static T Load<T>(string identifier, ES2Settings settings = null)
	{
		string file = PathOf(identifier);
		if (!File.Exists(file)) throw new IOException("ES2: no data saved with the identifier " + identifier);
		return JsonSerializer.Deserialize<T>(File.ReadAllText(file));
	}
	public static T[] LoadArray<T>(string identifier, ES2Settings settings = null) { return Load<T[]>(identifier, settings); }
	public static List<T> LoadList<T>(string identifier, ES2Settings settings = null) { return Load<List<T>>(identifier, settings); }

	public static bool Exists(string identifier, ES2Settings settings = null) { return File.Exists(PathOf(identifier)); }
	public static void Delete(string identifier, ES2Settings settings = null)
	{
		string file = PathOf(identifier);
		if (File.Exists(file)) File.Delete(file);
	}

	/// <summary>Deletes every key saved in the default (file) location.</summary>
	public static void DeleteDefaultFolder()
	{
		if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
	}
}
