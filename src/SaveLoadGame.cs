/*
 * Holds the game's progress in one static GameData and writes it with BinaryFormatter to a file
 * under Application.persistentDataPath. Load must run before anything reads SaveLoad.data, and it
 * reads UIMenuManager.Instance's busMaterial and teloletLock lengths, so that instance must exist
 * first. A new game gets bus 0 and horn 0 unlocked; an existing file is read through a binder
 * limited to the save types, then its lists are padded up to the current counts. Lists are only
 * grown, never shortened, and Save writes the whole object back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Upgrade levels of one bus; PlayerController uses each as an index into BalancingLibrary's value
/// tables, so 0 selects the first entry.
/// </summary>
[System.Serializable]
public class BusUpgrade
{
    public int str;
    public int spd;
    public int hnd;
    public int brk;

    public BusUpgrade()
    {
        str = 0;
        spd = 0;
        hnd = 0;
        brk = 0;
    }
}

/// <summary>
/// Per-bus lists are indexed by bus number and klaksonUnlocked by horn number, matching the indexes
/// PlayerController reads.
/// </summary>
[System.Serializable]
public class GameData
{
    public bool multiPlier2X;
    public bool removedAds;
    public List<bool> unlocked;
    public List<bool> klaksonUnlocked;
    public List<bool> shdUnlocked;
    public List<BusUpgrade> busStats;
    public int coin;

    public GameData()
    {
        // The 5 is only a capacity; each list starts empty and Load fills it.
        unlocked = new List<bool>(5);
        shdUnlocked = new List<bool>(5);
        busStats = new List<BusUpgrade>(5);
        klaksonUnlocked = new List<bool>();
        coin = 0;
    }
}

public static class SaveLoad
{
    public static GameData data;

    public static string filename = "telolet.wk";

    /// <summary>
    /// Deserialization asks this binder for each type named in the stream; any unlisted or
    /// unresolvable type makes Deserialize throw, so such a file fails to load.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        private static readonly Type[] allowedTypes =
        {
            typeof(GameData), typeof(BusUpgrade), typeof(BusUpgrade[]), typeof(bool[]),
            typeof(List<bool>), typeof(List<BusUpgrade>)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null when the name cannot be found, which takes the same
            // exception path.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || Array.IndexOf(allowedTypes, type) < 0)
            {
                throw new SerializationException("Unexpected type in save data: " + typeName);
            }
            return type;
        }
    }

    public static void Save() {
        Debug.Log("Save");
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing file; writing needs no binder.
        FileStream file = File.Create (Application.persistentDataPath + "/" + filename);
        bf.Serialize(file, SaveLoad.data);
        file.Close();
    }

    public static void Load() {
        if(File.Exists(Application.persistentDataPath + "/" + filename)){
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open (Application.persistentDataPath + "/" + filename, FileMode.Open);
            try
            {
                // The finally closes the file even when Deserialize throws; the exception still
                // leaves Load, and data keeps its previous value.
                data = (GameData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
            
            // Saves without a horn list get ten entries with only the first unlocked; the next
            // block can extend them further.
            if (data.klaksonUnlocked == null)
            {
                data.klaksonUnlocked = new List<bool>();
                data.klaksonUnlocked.Add(true);
                data.klaksonUnlocked.Add(false);
                data.klaksonUnlocked.Add(false);
                data.klaksonUnlocked.Add(false);
                data.klaksonUnlocked.Add(false);
                data.klaksonUnlocked.Add(false);
                data.klaksonUnlocked.Add(false);
                data.klaksonUnlocked.Add(false);
                data.klaksonUnlocked.Add(false);
                data.klaksonUnlocked.Add(false);
            }

            // A saved list of 10 with 12 teloletLock entries gets two locked horns appended.
            if (data.klaksonUnlocked.Count < UIMenuManager.Instance.teloletLock.Length)
            {
                int lockDifference = UIMenuManager.Instance.teloletLock.Length - data.klaksonUnlocked.Count;
                
                for (int i = 0; i < lockDifference; i++)
                {
                    data.klaksonUnlocked.Add(false);
                }
            }
            // CHECK THE DIFF
            if (data.unlocked.Count < UIMenuManager.Instance.busMaterial.Length)
            {
                int different = (UIMenuManager.Instance.busMaterial.Length - data.unlocked.Count);
                Debug.Log("kurang bus "+different);
                // slip the diff index value as false
                for (int i = 0; i < different; i++)
                {
                    data.unlocked.Add(false);
                }
            }
            if (data.busStats.Count < UIMenuManager.Instance.busMaterial.Length)
            {
                int different = (UIMenuManager.Instance.busMaterial.Length - data.busStats.Count);
                Debug.Log("kurang stats " + different);
                // slip the diff index value as false
                for (int i = 0; i < different; i++)
                {
                    data.busStats.Add(new BusUpgrade());
                }
            }

            if (data.shdUnlocked == null)
            {
                Debug.Log("No SHD");
                data.shdUnlocked = new List<bool>();
                for (int i = 0; i < data.unlocked.Count; i++)
                {
                    data.shdUnlocked.Add(false);
                }
            }
            else
            {
                if (data.shdUnlocked.Count < UIMenuManager.Instance.busMaterial.Length)
                {
                    int different = (UIMenuManager.Instance.busMaterial.Length - data.shdUnlocked.Count);

                    // slip the diff index value as false
                    for (int i = 0; i < different; i++)
                    {
                        data.shdUnlocked.Add(false);
                    }
                }
            }
        }
        else {
            // This new state exists only in memory until Save is called.
            data = new GameData();
			
			// choose first because this is unlocked
			data.unlocked.Add(true);
            // set as false because another unlocked bus need to be purchased
            for (int i = 1; i < UIMenuManager.Instance.busMaterial.Length; i++)
            {
                data.unlocked.Add(false);
            }

            // With 5 bus materials, unlocked becomes [true, false, false, false, false], alongside
            // five locked shd entries and five default BusUpgrade objects.
            for (int i = 0; i < UIMenuManager.Instance.busMaterial.Length; i++)
            {
                data.shdUnlocked.Add(false);
            }

            for (int i = 0; i < UIMenuManager.Instance.busMaterial.Length; i++)
            {
                data.busStats.Add(new BusUpgrade());
            }

            data.klaksonUnlocked.Add(true);
            // Starts at 1 because horn 0 was just added unlocked; with no teloletLock entries the
            // list still holds horn 0.
            for (int i = 1; i < UIMenuManager.Instance.teloletLock.Length; i++)
            {
                data.klaksonUnlocked.Add(false);
            }
        }
    }
}
