/*
 * Save and load experiments built on BinaryFormatter. ClassINeed writes its name and kkk to a
 * fixed file and reads them back, with type lookup routed through VersionDeserializationBinder.
 * TestSerialize collects Base64 text of serialized objects in a shared static buffer and stores it
 * in PlayerPrefs under one key.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Text;
using System;
using System.Reflection;

public class TestSave : MonoBehaviour
{
    public ClassINeed iNeed;

    public siba need;
}

public class siba
{
    public string name;
}

[Serializable]
public class ClassINeed
{
    public string name;

    public float kkk;

    public Transform myParent;

    public ClassINeed()
    {
    }

    /// <summary>
    /// Reads values by the same keys that GetObjectData writes, MyName and MyFloat, so the two must
    /// change together.
    /// </summary>
    public ClassINeed(SerializationInfo info, StreamingContext ctxt)
    {
        Debug.Log("Create!");
        name = (string)info.GetValue("MyName", typeof(string));
        kkk = (float)info.GetValue("MyFloat", typeof(float));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("MyName", name);
        info.AddValue("MyFloat", kkk);
    }

    public void SavePlayerData()
    {
        // Only name and kkk are copied, so myParent in the written object stays null.
        ClassINeed data = new ClassINeed();
        data.name = this.name;
        data.kkk = this.kkk;

        Stream stream = File.Open(@"Assets/Resources/Player/" + "PlayerData" + ".game", FileMode.Create);

        BinaryFormatter bformatter = new BinaryFormatter();
        bformatter.Binder = new VersionDeserializationBinder();

        Debug.Log("Saving");
        bformatter.Serialize(stream, data);
        stream.Close();
    }

    public void LoadPlayerData()
    {
        ClassINeed data = new ClassINeed();
        // FileMode.Open throws when the file does not exist yet, so SavePlayerData must run first.
        Stream stream = File.Open(@"Assets/Resources/Player/" + "PlayerData" + ".game", FileMode.Open);
        BinaryFormatter bformatter = new BinaryFormatter();
        bformatter.Binder = new VersionDeserializationBinder();

        Debug.Log("Reading Data");
        data = (ClassINeed)bformatter.Deserialize(stream);
        stream.Close();
        name = data.name;
        kkk = data.kkk;
    }

}

public sealed class VersionDeserializationBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if( !string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName) ) {
            Type typeToDeserialize = null;

            // The assembly recorded in the stream is replaced by the running assembly's full name,
            // so a type written from another build of it resolves to the current type of the same
            // name; Type.GetType gives null if there is no such type.
            assemblyName = Assembly.GetExecutingAssembly().FullName;

            // The following line of code returns the type.
            typeToDeserialize = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));

            return typeToDeserialize;
        }

        return null;
    }
}


public class TestSerialize
{
    static public StringBuilder dataBuf = new StringBuilder();

    public static BinaryFormatter binaryFormatter = new BinaryFormatter();

    /// <summary>
    /// These instance methods still act on the static buffer shared by all callers; the order is
    /// ClearBuffer, then one or more Save calls, then SaveComplete.
    /// </summary>
    public void ClearBuffer()
    {
        dataBuf.Remove(0, dataBuf.Length);
    }

    public void SaveComplete()
    {
        PlayerPrefs.SetString("data", dataBuf.ToString());
    }

    public static void Save(string saveTag, object obj)
    {
        MemoryStream stream = new MemoryStream();
        binaryFormatter.Serialize(stream, obj);
        dataBuf.Append(Convert.ToBase64String(stream.ToArray()));
    }

    // Encoded 된 string Data 를 알아온다..
    public static object Load(string saveTag)
    {
        string encodedData = PlayerPrefs.GetString("data");
        // PlayerPrefs.GetString returns an empty string for a missing key, so Load gives null
        // before anything has been saved.
        if( encodedData == string.Empty ) return null;

        MemoryStream stream = new MemoryStream(Convert.FromBase64String(encodedData));
        return binaryFormatter.Deserialize(stream);
    }
}
