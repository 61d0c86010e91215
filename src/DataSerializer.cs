/*
 * Reads and writes whole object graphs with BinaryFormatter in a SaveGame folder under
 * Application.persistentDataPath. All access goes through one instance created by the static
 * constructor. Creating that instance makes the folder, so Save can create files without checking
 * for it. Each name maps to that name plus ".bin".
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public class DataSerializer
{
    private static readonly DataSerializer instance;

    private BinaryFormatter binaryFormatter = new BinaryFormatter();
    private string dir = "/SaveGame/";

    static DataSerializer()
    {
        instance = new DataSerializer();
    }

    private DataSerializer()
    {
        Init();
    }

    public static DataSerializer Instance
    {        
        get
        {
            return instance;
        }
    }

    private void Init()
    {
        if (!Directory.Exists(Application.persistentDataPath + dir))
        {
            Directory.CreateDirectory(Application.persistentDataPath + dir);
        }
    }

    public void Save(object saveObject, string fileName)
    {
        using var file = File.Create(Application.persistentDataPath + dir + fileName + ".bin");
        binaryFormatter.Serialize(file, saveObject);
        file.Close();
    }

    /// <summary>
    /// Returns null when the file is missing, which GameManager treats as having no save.
    /// </summary>
    public object Load(string fileName)
    {
        if (File.Exists(Application.persistentDataPath + dir + fileName + ".bin"))
        {
            using var file = File.Open(Application.persistentDataPath + dir + fileName + ".bin", FileMode.Open);
            object load = binaryFormatter.Deserialize(file);
            file.Close();

            return load;
        }
        return null;
    }

    /// <summary>
    /// Clears PlayerPrefs and deletes every file in the folder but keeps the folder itself, so
    /// later saves still have somewhere to go.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
        if (Directory.Exists(Application.persistentDataPath + dir))
        {
            foreach (string file in Directory.GetFiles(Application.persistentDataPath + dir))
                File.Delete(file);
        }
    }
}
