using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Prime31.MessageKit;
using SaveData;
using Tools;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// SAVE: saves game options.
/// </summary>
public static class GameOptions
{
    /// <summary>
    /// Saved game options.
    /// </summary>
    public static Dictionary<string, object> Options;

    /// <summary>
    /// Static constructor for the <see cref="GameOptions"/> class 
    /// initaialize game options if its posible otherwise
    /// crete localOptions save
    /// </summary>
    static GameOptions()
    {
        // Load runs first so Options exists before a challenge message can reach
        // UpdateChallengesCount, which writes through SetValueByKey.
        Load();

        ObserveChallenges();
    }

    /// <summary>
    /// Keeps the challenge count and the matchmaking option in step with each challenge fetch;
    /// called again once a scene load has cleared the message tables.
    /// </summary>
    public static void ObserveChallenges()
    {
        // Removing before adding keeps a single subscription however often this is called.
        MessageKit.removeObserver(MessageTypes.OnChallangesListRecievied, UpdateChallengesCount);
        MessageKit.addObserver(MessageTypes.OnChallangesListRecievied, UpdateChallengesCount);
    }

    /// <summary>
    /// Decrypt a value in storage
    /// </summary>
    /// <param name="key">Option to decrypt </param>
    /// <returns>Value desencrypt</returns>
    public static string DecryptStringData(OptionKeyType key)
    {
        // A missing key gives null. Otherwise the stored text goes through TryDecrypt.
        if (Options.ContainsKey(key.ToString()))
        {
            return DESEncryption.TryDecrypt(Options[key.ToString()].ToString(), "ENCRYPTION_KEY_PLACEHOLDER");
        }

        return null;
    }

    /// <summary>
    /// Save a string Variable or if in other case the variable not exist in localOptions syncronize and save with server
    /// </summary>
    public static void SaveStringVariable(OptionKeyType key, string value,bool encrypt = false)
    {
        // The encrypted text is stored in the same dictionary and must be read back through
        // DecryptStringData.
        if (encrypt)
        {
            value = DESEncryption.Encrypt(value, "ENCRYPTION_KEY_PLACEHOLDER");
        }

        // Overright
        if (Options.ContainsKey(key.ToString()))
        {
            Options[key.ToString()] = value;
        }
        else
        {
            Options.Add(key.ToString(), value);
        }

        Save();
    }

    /// <summary>
    /// Method activated on new LocalOptions sets default for specific options
    /// </summary>
    private static void CreateDefaultOptions()
    {
        // Option key for background selected
        Options = new Dictionary<string, object>
        {
            {
                OptionKeyType.ActiveBackground.ToString(),
                "defaultBackground"
            },
            {
                OptionKeyType.TimeStemp.ToString(), 
                DateTime.UtcNow.ToString(
                    Singleton<GameConfiguration>.Instance.DateTimeFormat, 
                    CultureInfo.InvariantCulture)
            },
        };

        Save();
    }

    /// <summary>
    /// Setter an active background
    /// </summary>
    /// <param name="backgroundId">selected background</param>
    public static void SetActiveBackgroundId(string backgroundId)
    {
        // Unlike SaveStringVariable, this does not call Save. The change reaches the file only at
        // the next Save.
        if (Options.ContainsKey(OptionKeyType.ActiveBackground.ToString()))
        {
            Options[OptionKeyType.ActiveBackground.ToString()] = backgroundId;
        }
        else
        {
            Options.Add(OptionKeyType.ActiveBackground.ToString(), backgroundId);
        }
    }

    /// <summary>
    /// Gets the id of the current background
    /// </summary>
    /// <returns> Background guid</returns>
    public static string GetActviveBackgroundId()
    {
        // Throws KeyNotFoundException when the key is absent. The defaults include it, but a
        // loaded file replaces them whole.
        return (string)Options[OptionKeyType.ActiveBackground.ToString()];
    }

    /// <summary>
    /// Music enabled setter & getter
    /// </summary>
    public static bool IsMusicMuted
    {
        get
        {
            return GetOptionValueOrDefaultByKey<bool>(OptionKeyType.IsMusicMuted);
        }

        set
        {
            SetValueByKey(OptionKeyType.IsMusicMuted, value);
        }
    }

    /// <summary>
    /// Sound enabled setter & getter
    /// </summary>
    public static bool IsSoundMuted
    {
        get
        {
            return GetOptionValueOrDefaultByKey<bool>(OptionKeyType.IsSoundMuted);
        }

        set
        {
            SetValueByKey(OptionKeyType.IsSoundMuted, value);
        }
    }

    /// <summary>
    /// Matchmaking enabled setter & getter
    /// </summary>
    public static bool IsMatchmakingEnabled
    {
        get
        {
            return GetOptionValueOrDefaultByKey<bool>(OptionKeyType.IsMatchmakingEnabled);
        }

        set
        {
            SetValueByKey(OptionKeyType.IsMatchmakingEnabled, value);
        }
    }

    /// <summary>
    /// Whether premium in-app purchase products are unlocked
    /// </summary>
    public static bool IsFreemiumContentUnlocked
    {
        get
        {
            return GetOptionValueOrDefaultByKey<bool>(OptionKeyType.IsFreemiumContentUnlocked);
        }

        set
        {
            // The message is posted before the value is stored. Observers reading
            // IsFreemiumContentUnlocked during the post still see the old value.
            if (value)
            {
                MessageKit.post(MessageTypes.OnFreemiumContentUnlock);
            }

            SetValueByKey(OptionKeyType.IsFreemiumContentUnlocked, value);
        }
    }

    /// <summary>
    /// Active Number of challanges
    /// Need Sync to challage Screen Count
    /// </summary>
    public static int NumberOfActiveNetworkEvents
    {
        get
        {
            return GetOptionValueOrDefaultByKey<int>(OptionKeyType.NumberActiveNetworkEvents);
        }

        set
        {
            SetValueByKey(OptionKeyType.NumberActiveNetworkEvents, value);
        }
    }

    [SuppressMessage("ReSharper", "VariableHidesOuterVariable", Justification = "Review.")]
    private static void SetValueByKey(OptionKeyType keyType, object value)
    {
        // Values are stored as text, e.g. true becomes "True", which Convert.ChangeType parses
        // back. Remove then Add works whether or not the key exists.
        Options.Remove(keyType.ToString());
        Options.Add(keyType.ToString(), value.ToString());

        Save();
    }

    private static T GetOptionValueOrDefaultByKey<T>(OptionKeyType keyType)
    {
        var value = string.Empty;
        if (Options.ContainsKey(keyType.ToString()))
        {
            // The cast expects text, as SetValueByKey always writes.
            value = (string)Options[keyType.ToString()];
        }
        else
        {
            // A missing key gives 0 for numbers, false for bools and an empty string for text.
            if (typeof(T) == typeof(int))
            {
                value = "0";
            }

            if (typeof(T) == typeof(double))
            {
                value = "0";
            }

            if (typeof(T) == typeof(bool))
            {
                value = "false";
            }

            if (typeof(T) == typeof(string))
            {
                value = string.Empty;
            }
        }

        return (T)Convert.ChangeType(value, typeof(T));
    }

    /// <summary>
    /// Save the object LocalOptions to file
    /// </summary>
    public static void Save()
    {
        // The JSON is taken before the timestamp update, so the written file carries the timestamp
        // set by the previous save.
        var json = MiniJSON.Json.Serialize(Options);

        UpdateTimeStemp();

        File.WriteAllText(Application.persistentDataPath + "/GameOptions.json", json);
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[GameOptions][SaveBoard]: Options was saved");
        }

        SaveDataManager.SaveOptions();
    }

    /// <summary>
    /// Load the localOptions from file save if not exist create and save default options
    /// </summary>
    public static bool Load()
    {
        // Returns true only when the file exists and parses to a dictionary. Otherwise the
        // defaults are created and saved.
        if (File.Exists(Application.persistentDataPath + "/GameOptions.json"))
        {
            var options = File.ReadAllText(Application.persistentDataPath + "/GameOptions.json");

            var rawOptionsData = MiniJSON.Json.Deserialize(options) as Dictionary<string, object>;

            // An unreadable file is replaced by the default options, as a missing one is.
            if (rawOptionsData == null)
            {
                CreateDefaultOptions();
                return false;
            }

            Options = rawOptionsData;
            if (Debug.isDebugBuild)
            {
                GoTrianLog.Log("[GameOptions][SaveBoard]: Game Was Loaded");
            }

            return true;
        }

        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[GameOptions][SaveBoard]: Game Options save file not found");
        }

        CreateDefaultOptions();

        return false;
    }

    /// <summary>
    /// Indicates whether in-app products are available or not
    /// </summary>
    public static bool AreInAppsAvailable { get; set; }


    private static void UpdateTimeStemp()
    {
        Options[OptionKeyType.TimeStemp.ToString()] = DateTime.UtcNow.ToString(
                    Singleton<GameConfiguration>.Instance.DateTimeFormat,
                    CultureInfo.InvariantCulture);
    }

    private static void UpdateChallengesCount()
    {
        // Both setters save, so each challenge message writes the options file twice.
        NumberOfActiveNetworkEvents = GOTNetworkManager.ChallangeManager.ChallangesWhereIsMyTurnCount;
        IsMatchmakingEnabled = GOTNetworkManager.PlayerAccount.MatchmakingEnabled;
    }
}
