/*
 * Persists unlocked levels and a few settings as XML in undosave.txt under
 * Application.persistentDataPath. Save serializes the public fields into memory, then writes the
 * bytes to the file and silently ignores any failure. Load returns a fresh default SaveGame
 * whenever the file is missing, unreadable or not valid XML.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class SaveGame
{
    private const string filename = "undosave.txt";
    public System.Collections.Generic.List<string> unlockedLevels;
    public string defaultLevel;
    public bool showAlphaMapPopup = true;

    /// <summary>
    /// Private fields are skipped by XmlSerializer, so this is neither saved nor restored and is 1
    /// after every Load.
    /// </summary>
    private int mLevelsUnlocked = 1;

    public SaveGame() //empty constructor needed for serializer
    { }

    /// <summary>
    /// Creates the list on first use. Unlocking the same name twice stores it only once.
    /// </summary>
    public void UnlockLevel(string levelName)
    {
        if ( unlockedLevels == null )
        {
            unlockedLevels = new System.Collections.Generic.List<string>();
        }

        if (!unlockedLevels.Contains(levelName))
        {
            unlockedLevels.Add(levelName);
        }
    }

    public bool IsMissionUnlocked(string missionName)
    {
        if (unlockedLevels == null)
        {
            return false;
        }
        return unlockedLevels.Contains(missionName);
    }

    public void Save()
    {
        using (MemoryStream saveStream = new MemoryStream())
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
            serializer.Serialize(saveStream, this);
            saveStream.Seek(0, SeekOrigin.Begin);
            try
            {
                using (FileStream file = File.Create(Application.persistentDataPath + "/" + filename))
                {
                    // GetBuffer can return more bytes than were written, so only Length bytes go
                    // to the file.
                    file.Write(saveStream.GetBuffer(), 0, (int)saveStream.Length); //write instead of copyto because memorystream size must be set and unknown by me
                }
            }
            catch 
            {
                //do nothing, save was not successful.  its ok, next save will save.
            }
        }
    }


    public static SaveGame Load()
    {
        try
        {
            using (FileStream file = File.OpenRead(Application.persistentDataPath + "/" + filename))
            {
                if (file != null && file.CanRead)
                {
                    var serializer = new XmlSerializer(typeof(SaveGame));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // With a null resolver, the reader does not fetch external DTDs or entities
                    // referenced in the file.
                    settings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(file, settings))
                    {
                        return serializer.Deserialize(reader) as SaveGame;
                    }
                }
            }
        }
        catch
        {
        }

        // Fresh defaults: no unlocked levels, and showAlphaMapPopup set to true.
        return new SaveGame();
    }
}
