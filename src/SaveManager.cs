/*
 * Stores GameData in PlayerPrefs as Base64 text of a BinaryFormatter stream. Load returns a fresh
 * GameData when no save exists. Deserialization goes through a binder that accepts only the save's
 * own types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class SaveManager : MonoBehaviour {
	private string saveKey = "savedata";

	public void Save(GameData dataToSave) {
		string values = SerializeProperties (dataToSave );

		PlayerPrefs.SetString (saveKey, values);
		MyDebug.Log ("SAVE DATA");
	}

	public GameData Load() {
		GameData data = new GameData();

		// A missing key yields field defaults: an empty lastData list, with sound and music on.
		if (!PlayerPrefs.HasKey(saveKey)) {
			MyDebug.Log("Error: " + saveKey + " does not exist-> set default value ");
		} else {
			string tempData = PlayerPrefs.GetString(saveKey);
			// Exceptions from decoding or from the binder are not caught here and reach the
			// caller.
			data = DeserializeProperties(tempData);
		}
		return data;
	}

	public string SerializeProperties(GameData dataToSave) {
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		MemoryStream ms = new MemoryStream();
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new VersionDeserializationBinder();
		bf.Serialize(ms, dataToSave);
		return Convert.ToBase64String(ms.GetBuffer());
	}

	public GameData DeserializeProperties(string content) {
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		MemoryStream ms = new MemoryStream(Convert.FromBase64String(content));
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new VersionDeserializationBinder();
		GameData o = new GameData();
		// The as cast gives null if the stream's root object is not a GameData.
		o = bf.Deserialize(ms) as GameData;
		return o;
	}

	public sealed class VersionDeserializationBinder : SerializationBinder {
		/// <summary>
		/// CubeData[] is listed because List&lt;CubeData&gt; serializes its items as an array.
		/// </summary>
		private static readonly HashSet<Type> allowedTypes = new HashSet<Type> {
			typeof(GameData),
			typeof(CubeData),
			typeof(List<CubeData>),
			typeof(CubeData[])
		};

		public override Type BindToType(string assemblyName, string typeName) {
			if (!String.IsNullOrEmpty(assemblyName) && !String.IsNullOrEmpty(typeName)) {
				Type typeToDeserialize = null;
				string originalAssemblyName = assemblyName;
				// A type is looked up in the running assembly first, so a save written under
				// another assembly name still resolves; the recorded assembly is the fallback.
				assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
				typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
				if (typeToDeserialize == null)
					typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, originalAssemblyName));
				// A type that cannot be resolved or is outside the allowed set aborts the whole
				// load.
				if (typeToDeserialize == null || !allowedTypes.Contains(typeToDeserialize))
					throw new SerializationException("Unexpected type in save data: " + typeName);
				return typeToDeserialize;
			}
			// Empty names leave resolution to the formatter's default.
			return null;
		}
	}

}
