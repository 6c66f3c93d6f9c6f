/*
 * Persists story progress, options and achievements as key/value entries through the PreviewLabs
 * PlayerPrefs class, which is aliased over Unity's. Awake loads everything into the linked
 * StoryState, OptionState and AchievmentState, and OnApplicationQuit writes it back; both
 * directions pass through an intermediate Savegame snapshot. Each frame Update checks the Organize
 * flags, each of which runs a delete or a save once and then clears itself. Keys are built from a
 * prefix plus an index or a name, bools and dates are stored as strings, and missing or unreadable
 * entries fall back to defaults.
 */
using System;
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SavegameHandler : MonoBehaviour
{
    /// <summary>
    /// Flags set from the Inspector; each one is acted on at the next Update and then reset.
    /// </summary>
    [Serializable]
    public class Organize
    {
        public bool saveGame = false;
        public bool deleteSavegameInMemory = false;
    }

    [NonSerialized]
    public string datetimeFormatString = "yyyy-MM-dd HH:mm"; 
    public IndestructibleDominatingGameObject indestDomiGameObject;
    public StoryState storyState;
    public OptionState optionState;
    public AchievmentState achievmentState;
    public Organize organize = new Organize();

    void Awake()
    {
        // Loading in Awake fills the state objects before other components' Start methods run.
        LoadSavegame();
    }
    
    void Update()
    {
        ControlEventFlags();
    }

    void OnApplicationQuit()
    {
        SaveSavegame();
    }

    public void LoadSavegame()
    {
        Savegame savegame = GetSavegameFromMemory();
        SetStoryStateFromSavegame(savegame);
        SetOptionsFromSavegame(savegame);
        SetAchievmentsFromSavegame(savegame);
    }
    
    public void SaveSavegame()
    {
        Savegame savegame = GetSavegameFromGameStates();

        for(int i = 0; i < savegame.scenarioStates.Length; i++)
        {
            SaveScenarioState(savegame.scenarioStates[i], i);
        }

        SaveOptions(savegame);
        SaveAchievments(savegame);
        // Save is called only after every key above has been set.
        PlayerPrefs.Save();
    }

    public void DeleteSavegameInMemory()
    {
        // Removes only the scenario keys written by SaveScenarioState; option and achievement keys
        // and the live storyState stay unchanged, and Save is not called here.
        for(int i = 0; i < storyState.scenarioStates.Length; i++)
        {
            string scenarioPrefix = "scenario" + i + "-";
            PlayerPrefs.DeleteKey(scenarioPrefix + "unlocked");
            for(int j = 0; j < storyState.scenarioStates[i].hasSouvenir.Length; j++)
            {
                PlayerPrefs.DeleteKey(scenarioPrefix + "hasSouvenirLevel" + j);
            }
            PlayerPrefs.DeleteKey(scenarioPrefix + "score");
        }
    }

    void ControlEventFlags()
    {
        // Delete runs before save, so with both flags set in the same frame the current in-game
        // state is written back right after the keys are removed.
        if(organize.deleteSavegameInMemory)
        {
            DeleteSavegameInMemory();
            organize.deleteSavegameInMemory = false;
        }

        if(organize.saveGame)
        {
            SaveSavegame();
            organize.saveGame = false;
        }
    }

    Savegame GetSavegameFromMemory()
    {
        Savegame savegame = new Savegame();

        for(int i = 0; i < savegame.scenarioStates.Length; i++)
        {
            savegame.scenarioStates[i] = GetScenarioStateFromMemory(i);
        }

        savegame.options = GetOptionsFromMemory();

        // Enum.GetValues returns the Kind values sorted by their underlying values; entry i is
        // read under the name of the i-th one, and SetAchievmentsFromSavegame later copies by the
        // same index.
        Array kindsTemplate = Enum.GetValues(typeof(AchievmentList.Kind));
        AchievmentList.Kind[] cat = kindsTemplate as AchievmentList.Kind[];
        savegame.achievmentStates = new AchievmentState.Item[cat.Length];
        for(int i = 0; i < achievmentState.achievments.Length; i++)
        {
            savegame.achievmentStates[i] = GetAchievmentStateFromMemory(cat[i]);
        }

        return savegame;
    }

    Savegame GetSavegameFromGameStates()
    {
        Savegame savegame = new Savegame();

        for(int i = 0; i < savegame.scenarioStates.Length; i++)
        {
            // Copies the souvenir flags element by element into a new ScenarioState rather than
            // reusing storyState's arrays.
            StoryState.ScenarioState scenarioState = new StoryState.ScenarioState();
            for(int j = 0; j < scenarioState.hasSouvenir.Length; j++)
            {
                scenarioState.hasSouvenir[j] = storyState.scenarioStates[i].hasSouvenir[j];
            }
            scenarioState.score = storyState.scenarioStates[i].score;
            scenarioState.unlocked = storyState.scenarioStates[i].unlocked;
            savegame.scenarioStates[i] = scenarioState;
        }

        savegame.options = optionState.options;

        int achievmentsCount = achievmentState.achievments.Length;
        savegame.achievmentStates = new AchievmentState.Item[achievmentsCount];
        for(int i = 0; i < achievmentState.achievments.Length; i++)
        {
            savegame.achievmentStates[i] = achievmentState.achievments[i];
        }

        return savegame;
    }

    void SetStoryStateFromSavegame(Savegame savegame)
    {
        // storyState.scenarioStates needs at least the snapshot's four entries, each with a
        // souvenir array at least as long as the snapshot's.
        for(int i = 0; i < savegame.scenarioStates.Length; i++)
        {
            for(int j = 0; j < savegame.scenarioStates[i].hasSouvenir.Length; j++)
            {
                storyState.scenarioStates[i].hasSouvenir[j] = savegame.scenarioStates[i].hasSouvenir[j];
            }
            storyState.scenarioStates[i].score = savegame.scenarioStates[i].score;

            // First level must be always true
            if(i == 0)
            {
                storyState.scenarioStates[i].unlocked = true;
            }
            else
            {
                storyState.scenarioStates[i].unlocked = savegame.scenarioStates[i].unlocked;
            }
        }
    }

    void SetAchievmentsFromSavegame(Savegame savegame)
    {
        int catCount = achievmentState.achievments.Length;
        for(int i = 0; i < catCount; i++)
        {
            achievmentState.achievments[i] = savegame.achievmentStates[i];
        }
    }

    void SetOptionsFromSavegame(Savegame savegame)
    {
        optionState.options = savegame.options;
        optionState.TriggerAnOptionUpdate(true);
    }
    
    void SaveScenarioState(StoryState.ScenarioState scenarioState, int scenarioIndex)
    {
        // Keys look like scenario0-unlocked, scenario0-hasSouvenirLevel2 and scenario0-score;
        // bools are saved in their string form and the score as an int.
        string scenarioPrefix = "scenario" + scenarioIndex + "-";

        SetSaveVariable(scenarioPrefix + "unlocked", scenarioState.unlocked);
        for(int i = 0; i < scenarioState.hasSouvenir.Length; i++)
        {
            SetSaveVariable(scenarioPrefix + "hasSouvenirLevel" + i, scenarioState.hasSouvenir[i]);
        }
        PlayerPrefs.SetInt(scenarioPrefix + "score", scenarioState.score);
    }

    void SaveAchievments(Savegame savegame)
    {
        string achiPrefix = "achievments - ";

        int catCount = savegame.achievmentStates.Length;
        for(int k = 0; k < catCount; k++)
        {
            // The kind name is appended with no separator, so each key is the prefix, then the
            // name, then done, collectCount or date.
            string catPrefix = achiPrefix + savegame.achievmentStates[k].kind.ToString();
            SetSaveVariable(catPrefix + "done", savegame.achievmentStates[k].done);
            PlayerPrefs.SetInt(catPrefix + "collectCount", savegame.achievmentStates[k].collectCount);
            SetSaveVariable(catPrefix + "date", savegame.achievmentStates[k].date);
        }
    }

    void SaveOptions(Savegame savegame)
    {
        string optPrefix = "options - ";

        SetSaveVariable(optPrefix + "sound", savegame.options.sound);
        SetSaveVariable(optPrefix + "music", savegame.options.music);
        SetSaveVariable(optPrefix + "vibration", savegame.options.vibration);
        // The language is stored by its enum name and read back through
        // Global.GetEnumValueByString.
        PlayerPrefs.SetString(optPrefix + "language", savegame.options.language.ToString());
    }

    AchievmentState.Item GetAchievmentStateFromMemory(AchievmentList.Kind kind)
    {
        AchievmentState.Item achievmentItem = new AchievmentState.Item();

        string achiPrefix = "achievments - ";
        string catPrefix = achiPrefix + kind.ToString();
        
        achievmentItem.kind = kind;
        GetSaveVariable(ref achievmentItem.done, catPrefix + "done");
        GetSaveVariable(ref achievmentItem.collectCount, catPrefix + "collectCount");
        GetSaveVariable(ref achievmentItem.date, catPrefix + "date");

        return achievmentItem;
    }

    OptionState.Options GetOptionsFromMemory()
    {
        OptionState.Options options = new OptionState.Options();
        
        string optPrefix = "options - ";

        // Sound, music and vibration default to on when no key exists or the stored text is not a
        // boolean.
        GetSaveVariable(ref options.sound, optPrefix + "sound", true);
        GetSaveVariable(ref options.music, optPrefix + "music", true);
        GetSaveVariable(ref options.vibration, optPrefix + "vibration", true);
        GetSaveVariable(ref options.language, optPrefix + "language");

        return options;
    }

    StoryState.ScenarioState GetScenarioStateFromMemory(int scenarioIndex)
    {
        StoryState.ScenarioState scenarioState = new StoryState.ScenarioState();
        
        string scenarioPrefix = "scenario" + scenarioIndex + "-";
        GetSaveVariable(ref scenarioState.unlocked, scenarioPrefix + "unlocked");
        for(int i = 0; i < scenarioState.hasSouvenir.Length; i++)
        {
            GetSaveVariable(ref scenarioState.hasSouvenir[i], scenarioPrefix + "hasSouvenirLevel" + i);
        }
        GetSaveVariable(ref scenarioState.score, scenarioPrefix + "score");

        return scenarioState;
    }

    /// <summary>
    /// Reads bools stored as True/False strings by SetSaveVariable; a missing key, or any exception
    /// during lookup or parsing, yields valueOnNoKeyFound.
    /// </summary>
    void GetSaveVariable(ref bool dest, string key, bool valueOnNoKeyFound = false)
    {
        try
        {
            if(PlayerPrefs.HasKey(key))
            {
                dest = Convert.ToBoolean(PlayerPrefs.GetString(key));
            }
            else
            {
                dest = valueOnNoKeyFound;
            }
        }
        catch
        {
            dest = valueOnNoKeyFound;
        }
    }

    /// <summary>
    /// Parses with datetimeFormatString, so minutes are the finest unit kept; a missing or
    /// unparsable entry becomes the current local time.
    /// </summary>
    void GetSaveVariable(ref DateTime dest, string key)
    {
        try
        {
            if(PlayerPrefs.HasKey(key))
            {
                dest = DateTime.ParseExact(PlayerPrefs.GetString(key), datetimeFormatString, null);
            }
            else
            {
                dest = DateTime.Now;
            }
        }
        catch
        {
            dest = DateTime.Now;
        }
    }

    /// <summary>
    /// Without a stored key, the device's Application.systemLanguage is used.
    /// </summary>
    void GetSaveVariable(ref SystemLanguage dest, string key)
    {
        if(PlayerPrefs.HasKey(key))
        {
            dest = Global.GetEnumValueByString<SystemLanguage>(PlayerPrefs.GetString(key));
        }
        else
        {
            dest = Application.systemLanguage;
        }
    }

    /// <summary>
    /// Missing keys read as 0, so an unsaved scenario score or collectCount starts at zero.
    /// </summary>
    void GetSaveVariable(ref int dest, string key)
    {
        if(PlayerPrefs.HasKey(key))
        {
            dest = PlayerPrefs.GetInt(key);
        }
        else
        {
            dest = 0;
        }
    }
    void GetSaveVariable(ref float dest, string key)
    {
        if(PlayerPrefs.HasKey(key))
        {
            dest = PlayerPrefs.GetFloat(key);
        }
        else
        {
            dest = 0.0f;
        }
    }

    /// <summary>
    /// Convert.ToString gives True or False, the form that Convert.ToBoolean parses back.
    /// </summary>
    void SetSaveVariable(string key, bool value)
    {
        PlayerPrefs.SetString(key, Convert.ToString(value));
    }

    void SetSaveVariable(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.ToString(datetimeFormatString));
    }
}
