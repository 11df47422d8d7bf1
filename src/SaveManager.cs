/*
 * Checks, saves, loads and deletes one fixed file, save.dat under Application.persistentDataPath,
 * by passing its path to FileManager.
 */
using UnityEngine;

public class SaveManager
{
	private static string GetFilePath()
	{
		return Application.persistentDataPath + "/save.dat";
	}

	public static bool Exists()
	{
		return FileManager.Exists(GetFilePath());
	}

	public static void Save(SaveDescript save)
	{
		FileManager.Serialize(save, GetFilePath());
	}

	public static SaveDescript Load()
	{
		return FileManager.Deserialize<SaveDescript>(GetFilePath());
	}

	public static void Delete()
	{
		FileManager.Delete(GetFilePath());
	}
}
