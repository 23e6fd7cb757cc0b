using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
/// <summary>
/// Class to save and manage  persistent data
/// </summary>
public class GameData
{
    /// <summary>
    /// Data Version Number. Each time a object or machie changes its target or a new object or machine is added, this number must change
    /// </summary>
    public static int DataVersion = 2;
    /// <summary>
    /// Total of available Objects
    /// </summary>
    public static int CountTotalAvailableObjects = 36;
    /// <summary>
    /// Data object for manage persistent data
    /// </summary>
    PersistentData Data;
    /// <summary>
    /// Public constructor
    /// </summary>
    public GameData()
    {
        // Reads the save file, or builds defaults, once when the singleton is first created.
        Data = DataFile;
    }


    private static GameData _instance;
    /// <summary>
    /// Static Instance
    /// </summary>
    public static GameData Instance
    {
        get
        {
            // Created lazily, so the first access anywhere loads the save file.
            if (_instance == null)
                _instance = new GameData();
            return GameData._instance;
        }
    }

    /// <summary>
    /// Method to Save Data
    /// </summary>
    public void SaveData()
    {
        // Writes the whole PersistentData, replacing the file. The property setters below change
        // memory only until this is called.
        DataFile = Data;
    }
    #region Properties Data in Persitent Data


    /// <summary>
    /// Stars the user holds, saved as Starts
    /// </summary>
    public int Stars { get { return Data.Starts; } set { Data.Starts = value; } }

    /// <summary>
    /// Current Mode
    /// </summary>
    public GameMode CurrentMode { get { return Data.CurrentMode; } set { Data.CurrentMode = value; } }
    /// <summary>
    /// Best score for Endless mode
    /// </summary>
    public int BestScoreEndlessMode { get { return Data.BestScoreEndlessMode; } set { Data.BestScoreEndlessMode = value; } }
    /// <summary>
    /// Best score for time challenge mode
    /// </summary>
    public int BestScoreTimeChallengeMode { get { return Data.BestScoreTimeChallengeMode; } set { Data.BestScoreTimeChallengeMode = value; } }
    /// <summary>
    /// Total score for endless mode
    /// </summary>
    public int TotalScoreEndless { get { return Data.TotalScoreEndless; } set { Data.TotalScoreEndless = value; } }
    /// <summary>
    /// Current level for endless mode
    /// </summary>
    public int CurrentLevelEndlessMode { get { return Data.CurrentLevelEndless; } set { Data.CurrentLevelEndless = value; } }
    /// <summary>
    /// Total score for time challenge mode
    /// </summary>
    public int TotalScoreTimeChallenge { get { return Data.TotalScoreTimeChallenge; } set { Data.TotalScoreTimeChallenge = value; } }
    /// <summary>
    /// Current level for time challenge mode
    /// </summary>
    public int CurrentLevelTimeChallenge { get { return Data.CurrentLevelTimeChallenge; } set { Data.CurrentLevelTimeChallenge = value; } }
    /// <summary>
    /// Particle machine selected for the user
    /// </summary>
    public Machine CurrentMachine { get { return Data.CurrentMachineData; } set { Data.CurrentMachineData = value; } }
    /// <summary>
    /// Object selected for the user
    /// </summary>
    public Object CurrentObject { get { return Data.CurrentObjectData; } set { Data.CurrentObjectData = value; } }



    /// <summary>
    /// Method to reset all points
    /// </summary>
    public void ResetScores()
    {
        // Only best scores are cleared; total scores and levels are kept, and nothing is written
        // until SaveData.
        BestScoreEndlessMode = 0;
        BestScoreTimeChallengeMode = 0;
    }
    /// <summary>
    /// Date when the user gets must do a new watch in Sell to unlock a object.
    /// </summary>
    public DateTime LastPresentDate
    {
        get { return Data.LastPresentData; }
        set { Data.LastPresentData = value; }
    }
    /// <summary>
    /// True if is first time of the user playing
    /// </summary>
    public bool IsFirsTime
    {
        get { return Data.IsFirsTime; }
        set { Data.IsFirsTime = value; }
    }
    /// <summary>
    /// True if the game is mute
    /// </summary>
    public bool IsMute
    {
        get { return Data.IsMute; }
        set { Data.IsMute = value; }
    }
    /// <summary>
    /// True if it's active Remove ads in app store
    /// </summary>
    public bool NoAds
    {
        get { return Data.NoAds; }
        set { Data.NoAds = value; }
    }
    /// <summary>
    /// List with all the objects
    /// </summary>
    public List<Object> ObjectList { get { return Data.ObjectList; } set { Data.ObjectList = value; } }
    /// <summary>
    /// List with all the particle machines
    /// </summary>
    public List<Machine> MachineList { get { return Data.MachineList; } set { Data.MachineList = value; } }
    /// <summary>
    /// True if user don't want to continue with the rate us popup
    /// </summary>
    public bool NotShowRateUs { get{ return Data.NotShowRateUs; } set { Data.NotShowRateUs = value; } }
    /// <summary>
    /// The number of intents of the user to open the rate us popup
    /// </summary>
    public int IntentsRateUs { get { return Data.IntentsRateUs; } set { Data.IntentsRateUs = value; } }
    #endregion


    /// <summary>
    /// Gets the single object from the  list
    /// </summary>
    /// <param name="number">The number of the new object</param>
    /// <returns>The object with the number especifid</returns>
    public Object GetObject(int number)
    {
        // Returns null when no entry has that number. Numbers must be unique, as only the first
        // match is used.
        return ObjectList.FirstOrDefault(x => x.Number == number);
    }
    /// <summary>
    /// Gets the single object from the particle machines list
    /// </summary>
    /// <param name="number">The number of the new object</param>
    /// <returns>The object with the number especifid</returns>
    public Machine GetMachine(int number)
    {
        // Returns null when no machine has that number; only the first match is used.
        return MachineList.FirstOrDefault(x => x.Number == number);
    }
    /// <summary>
    /// Update the object in list
    /// </summary>
    /// <param name="element">The element element</param>
    public void UpdateObject(Object element)
    {
        // Copies only IsNew and Unlock onto entries with the same Number. Target is kept, and an
        // unknown number changes nothing.
        var list = ObjectList;
        list.Where(x => x.Number == element.Number).ToList().ForEach(p => {
            p.IsNew = element.IsNew;
            p.Unlock = element.Unlock;
        });
        // Same list reference; the reassignment does not save.
        ObjectList = list;
    }
    /// <summary>
    /// Update the particle machine in list
    /// </summary>
    /// <param name="element">The element element</param>
    public void UpdateMachine(Machine element)
    {
        var list = MachineList;
        list.Where(x => x.Number == element.Number).ToList().ForEach(p => {
            p.IsNew = element.IsNew;
            p.Unlock = element.Unlock;
        });
        MachineList = list;
    }
    /// <summary>
    /// Have new objects
    /// </summary>
    public bool HasNewObjects()
    {
        return ObjectList.Any(x => x.IsNew == true);
    }
    /// <summary>
    /// Have new Machines
    /// </summary>
    public bool HasNewMachines()
    {
        return MachineList.Any(x => x.IsNew == true);
    }



    /// <summary>
    /// Method to Load and Save persistent data
    /// </summary>
    private PersistentData DataFile
    {
        get
        {
            // The save file sits in the app's persistent data folder. A missing file yields
            // default data that is only written on the next SaveData.
            if(File.Exists(Application.persistentDataPath + "/brit.dat"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder limits deserialization to the save types; any other type aborts the
                // load with a SerializationException.
                bf.Binder = new PersistentDataBinder();
                using (FileStream file = File.Open(Application.persistentDataPath + "/brit.dat", FileMode.Open))
                {
                    PersistentData data = (PersistentData)bf.Deserialize(file);
                    // Upgraded data is returned but reaches disk only on the next SaveData.
                    if (data.DataVersionNumber != DataVersion)
                        UpdateDataVersion(ref data);
                    file.Close();
                    return data;
                }
            }
            else
            {
                return GetInitialData();
            }
            
        }
        set
        {
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create truncates an existing save before writing.
            using (FileStream file = File.Create(Application.persistentDataPath + "/brit.dat"))
            {
                bf.Serialize(file, value);
                file.Close();
            }
        }
    }
    /// <summary>
    /// Restricts the types read from the save file to the persistent data types
    /// </summary>
    private sealed class PersistentDataBinder : SerializationBinder
    {
        /// <summary>
        /// Must list every type reachable from PersistentData, including the generic lists, their
        /// backing arrays, the GameMode enum and DateTime. A new serialized field of another type
        /// would make every save fail to load.
        /// </summary>
        static readonly HashSet<Type> AllowedTypes = new HashSet<Type>()
        {
            typeof(PersistentData), typeof(Object), typeof(Machine), typeof(Target), typeof(GameMode),
            typeof(List<Object>), typeof(List<Machine>), typeof(Object[]), typeof(Machine[]), typeof(DateTime)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the name exactly as written in the stream, so a renamed or moved type no
            // longer matches the allowed set.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !AllowedTypes.Contains(type))
                throw new SerializationException("Unexpected type in save data: " + typeName);
            return type;
        }
    }
    /// <summary>
    /// Get the initial data
    /// </summary>
    /// <returns>Persistent data</returns>
    private PersistentData GetInitialData()
    {
        // The default selection matches the entries unlocked by default: Object 21 and Machine 0.
        // These are separate instances from the list entries, so compare them by Number, not by
        // reference.
        Object Object = new Object() { Number = 21, Unlock = true };
        Machine Machine = new Machine() { Number = 0, Unlock = true };

        // Starts is seeded from Parameters.InitialStars.
        PersistentData data = new PersistentData()
        {
            DataVersionNumber = DataVersion,
            IsFirsTime = true,
            IsMute = false,
            Starts = Parameters.InitialStars,
            CurrentObjectData = Object,
            CurrentMachineData = Machine,
            NoAds = false,
            ObjectList = AvailableObjectList(),
            MachineList = AvailableMachineList()
        }; 
        return data;
    }
    /// <summary>
    /// A list with all the available objects
    /// </summary>
    /// <returns>list with all the objects</returns>
    public List<Object> AvailableObjectList()
    {
        List<Object> AvailableObjectList = new List<Object>();
        // Objects 21, 0 and 2 start unlocked; every other entry has one unlock criterion, checked
        // by Target.MeetObjetives. Entries are looked up by Number, not position. Changing a
        // target or adding an entry needs a new DataVersion, because existing saves keep their
        // stored lists.
        AvailableObjectList.Add(new Object() { Number = 21,  Unlock = true });
        AvailableObjectList.Add(new Object() { Number = 0, Unlock = true });
        AvailableObjectList.Add(new Object() { Number = 2, Unlock = true });
        AvailableObjectList.Add(new Object() { Number = 1, Unlock = false, Target = new Target() { Stars = 150 } });
        AvailableObjectList.Add(new Object() { Number = 3, Unlock = false, Target = new Target() { LevelEndless = 2 } });
        AvailableObjectList.Add(new Object() { Number = 4, Unlock = false, Target = new Target() { Stars = 200 } });
        AvailableObjectList.Add(new Object() { Number = 5, Unlock = false,  Target = new Target() { LevelTimeChallenge = 3} });
        AvailableObjectList.Add(new Object() { Number = 6, Unlock = false,  Target = new Target() { Stars = 200 } });
        AvailableObjectList.Add(new Object() { Number = 7, Unlock = false,  Target = new Target() { Stars = 100 } });
        AvailableObjectList.Add(new Object() { Number = 8, Unlock = false,  Target = new Target() { Stars = 100 } });
        AvailableObjectList.Add(new Object() { Number = 9, Unlock = false,  Target = new Target() { Stars = 200 } });
        AvailableObjectList.Add(new Object() { Number = 10, Unlock = false, Target = new Target() { LevelEndless = 4 } });
        AvailableObjectList.Add(new Object() { Number = 11, Unlock = false, Target = new Target() { Stars = 250 } });
        AvailableObjectList.Add(new Object() { Number = 12, Unlock = false, Target = new Target() { LevelTimeChallenge = 4 } });
        AvailableObjectList.Add(new Object() { Number = 13, Unlock = false, Target = new Target() { LevelEndless = 6 } });
        AvailableObjectList.Add(new Object() { Number = 14, Unlock = false, Target = new Target() { LevelTimeChallenge = 6 } });
        AvailableObjectList.Add(new Object() { Number = 15, Unlock = false, Target = new Target() { Stars = 200 } });
        AvailableObjectList.Add(new Object() { Number = 16, Unlock = false, Target = new Target() { LevelEndless = 15 } });
        AvailableObjectList.Add(new Object() { Number = 17, Unlock = false, Target = new Target() { Stars = 250 } });
        AvailableObjectList.Add(new Object() { Number = 18, Unlock = false, Target = new Target() { LevelTimeChallenge = 7 } });
        AvailableObjectList.Add(new Object() { Number = 19, Unlock = false, Target = new Target() { Stars = 300 } });
        AvailableObjectList.Add(new Object() { Number = 20, Unlock = false, Target = new Target() { LevelEndless = 8 } });
        AvailableObjectList.Add(new Object() { Number = 22, Unlock = false, Target = new Target() { Stars = 800 } });
        AvailableObjectList.Add(new Object() { Number = 23, Unlock = false, Target = new Target() { LevelTimeChallenge = 8} });
        AvailableObjectList.Add(new Object() { Number = 24, Unlock = false, Target = new Target() { Stars = 250 } });
        AvailableObjectList.Add(new Object() { Number = 25, Unlock = false, Target = new Target() { Stars = 250 } });
        AvailableObjectList.Add(new Object() { Number = 26, Unlock = false, Target = new Target() { Stars = 600 } });
        AvailableObjectList.Add(new Object() { Number = 27, Unlock = false, Target = new Target() { Stars = 150 } });
        AvailableObjectList.Add(new Object() { Number = 28, Unlock = false, Target = new Target() { LevelTimeChallenge = 15 } });
        AvailableObjectList.Add(new Object() { Number = 29, Unlock = false, Target = new Target() { LevelTimeChallenge = 10 } });
        AvailableObjectList.Add(new Object() { Number = 30, Unlock = false, Target = new Target() { Stars = 300 } });
        AvailableObjectList.Add(new Object() { Number = 31, Unlock = false, Target = new Target() { LevelEndless = 12 } });
        AvailableObjectList.Add(new Object() { Number = 32, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableObjectList.Add(new Object() { Number = 33, Unlock = false, Target = new Target() { Stars = 600 } });
        AvailableObjectList.Add(new Object() { Number = 34, Unlock = false, Target = new Target() { LevelTimeChallenge = 2 } });
        AvailableObjectList.Add(new Object() { Number = 35, Unlock = false, Target = new Target() { LevelEndless = 3 } });
        AvailableObjectList.Add(new Object() { Number = 36, Unlock = false, Target = new Target() { Stars = 800 } });
        AvailableObjectList.Add(new Object() { Number = 37, Unlock = false, Target = new Target() { Stars = 250 } });
        AvailableObjectList.Add(new Object() { Number = 38, Unlock = false, Target = new Target() { Stars = 300 } });
        return AvailableObjectList;
    }
    /// <summary>
    /// a list with all the Particle machines
    /// </summary>
    public List<Machine> AvailableMachineList()
    {
        List<Machine> AvailableMachineList = new List<Machine>();
        // Machine 0 starts unlocked; the rest need stars, except Machine 2, which has no Target.
        AvailableMachineList.Add(new Machine() { Number = 0, Unlock = true });
        AvailableMachineList.Add(new Machine() { Number = 1, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableMachineList.Add(new Machine() { Number = 2, Unlock = false });
        AvailableMachineList.Add(new Machine() { Number = 3, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableMachineList.Add(new Machine() { Number = 4, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableMachineList.Add(new Machine() { Number = 5, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableMachineList.Add(new Machine() { Number = 6, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableMachineList.Add(new Machine() { Number = 7, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableMachineList.Add(new Machine() { Number = 8, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableMachineList.Add(new Machine() { Number = 9, Unlock = false, Target = new Target() { Stars = 500 } });
        AvailableMachineList.Add(new Machine() { Number = 10, Unlock = false, Target = new Target() { Stars = 500 } });

        return AvailableMachineList;
    }

    /// <summary>
    /// Runs when a loaded save's version differs. It edits the stored lists in place, so unlock
    /// progress is kept.
    /// </summary>
    public void UpdateDataVersion(ref PersistentData data)
    {
        if(DataVersion == 2)
        {
            data.DataVersionNumber = DataVersion;
            // Indexes by position; in the default order index 10 holds Machine 10.
            data.MachineList[10].Target.Stars = 500;
        }
    }

    /// <summary>
    /// Count Consecutives Game Overs
    /// </summary>
    public static int CurrentGameOverConsecutives = 0;
}
