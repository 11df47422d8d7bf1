/*
 * Static helpers check and delete files and persist whole object graphs with BinaryFormatter, to a
 * file path or from a byte array. Each serialize and deserialize method closes its stream in
 * finally. A SerializationException is logged and then rethrown, so callers still see the failure.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class FileManager
{
	public static bool Exists(string filePath)
	{
		return File.Exists(filePath);
	}

	public static void Delete(string filePath)
	{
		File.Delete(filePath);
	}

	public static void Serialize<T>(T obj, string filePath)
	{
		// FileMode.Create overwrites any existing file at the path.
		FileStream fileStream = new FileStream(filePath, FileMode.Create);

		BinaryFormatter binaryFormatter = new BinaryFormatter();

		try
		{
			binaryFormatter.Serialize(fileStream, obj);
		}
		catch(System.Runtime.Serialization.SerializationException ex)
		{
			Debug.LogError("Failed to serialize. Reason: " + ex.Message);

			throw;
		}
		finally
		{
			fileStream.Close();
		}
	}

	public static T Deserialize<T>(string filePath)
	{
		// The stream opens before the try, so a missing file throws from here without the log
		// line.
		FileStream fileStream = new FileStream(filePath, FileMode.Open);

		try
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			// If the stored graph is not a T, the cast throws InvalidCastException, which is not
			// logged here.
			return (T)binaryFormatter.Deserialize(fileStream);
		}
		catch(System.Runtime.Serialization.SerializationException ex)
		{
			Debug.LogError("Failed to deserialize. Reason: " + ex.Message);
			
			throw;
		}
		finally
		{
			fileStream.Close();
		}
	}

	public static T Deserialize<T>(byte[] bites)
	{
		Stream fileStream = new MemoryStream(bites);
		
		try
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			return (T)binaryFormatter.Deserialize(fileStream);
		}
		catch(System.Runtime.Serialization.SerializationException ex)
		{
			Debug.LogError("Failed to deserialize. Reason: " + ex.Message);
			
			throw;
		}
		finally
		{
			fileStream.Close();
		}
	}
}
