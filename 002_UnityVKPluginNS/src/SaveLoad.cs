/*
 * Saves any object to a file and loads it back, storing the type's assembly-qualified name
 * followed by the object's data-contract serialization. LoadFile reads the name first to rebuild
 * the serializer, so both methods must keep this exact order. Paths are relative to Unity's
 * persistent data folder unless the caller opts out. Failures are logged as warnings instead of
 * thrown: SaveFile returns nothing either way, and LoadFile returns null for a missing file or any
 * error.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.IO;

public static class SaveLoad
{
	public static void SaveFile( string filePath, object obj, bool usePersistentDir = true )
	{
		string resultPath = getPath( filePath, usePersistentDir );
		try
		{
			Debug.Log( "Writing Stream to Disk. File name: " + resultPath );
			// FileMode.Create replaces any existing file.
			var fileStream = File.Open( resultPath, FileMode.Create );
			// This runtime has no BinaryFormatter: the type's name, then the object as its data contract.
			new BinaryWriter( fileStream ).Write( obj.GetType().AssemblyQualifiedName );
			new DataContractSerializer( obj.GetType() ).WriteObject( fileStream, obj );
			fileStream.Close();
		}
		catch ( Exception ex )
		{
			Debug.LogWarning( "Save.SaveFile(): Failed to serialize object to a file " + resultPath + " (Reason: " + ex + ")" );
		}
	}

	public static object LoadFile( string filePath, bool usePersistentDir = true )
	{
		string resultPath = getPath( filePath, usePersistentDir );
		try
		{
			Debug.Log( "Reading Stream from Disk. " + resultPath );
			if ( File.Exists( resultPath ) == true )
			{
				var fileStream = File.Open( resultPath, FileMode.Open, FileAccess.Read );
				// BinaryReader reads back the length-prefixed string that BinaryWriter wrote;
				// throwOnError makes an unknown type land in the catch and return null.
				Type type = Type.GetType( new BinaryReader( fileStream ).ReadString(), true );
				object obj = new DataContractSerializer( type ).ReadObject( fileStream );
				fileStream.Close();
				return obj;
			}

			Debug.LogWarning( "[SaveLoad.LoadFile] file not found: " + resultPath );
			return null;
		}
		catch ( Exception ex )
		{
			Debug.LogWarning( "SaveLoad.LoadFile(): Failed to deserialize a file " + resultPath + " (Reason: " + ex + ")" );
			return null;
		}
	}


	/////////////////////////////////////////////////////////////////////////////////////////////////////

	static string getPath( string filePath, bool usePersistentDir )
	{
		string result;
		if ( usePersistentDir )
		{
			// Joins with a forward slash, so filePath should not begin with one.
			result = Application.persistentDataPath + "/" + filePath;
		}
		else
		{
			result = filePath;
		}

		return result;
	}
}
