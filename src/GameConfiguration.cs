using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings, as the scene's configuration object holds them.
/// </summary>
public class GameConfiguration : Singleton<GameConfiguration>
{
    public bool IsDebug;

    public float GameVersionNumber = 1.0f;

    public string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

    public string EconomyCatalogId = "main";

    /// <summary>
    /// Full-version unlock codes, one a line. None is shipped.
    /// </summary>
    public TextAsset AndroidKeys = new TextAsset(string.Empty);

    /// <summary>
    /// The tile decks a game is dealt from; each key names a deck file in Resources/Decks.
    /// </summary>
    public List<DeckConfiguration> DecksConfiguration = new List<DeckConfiguration>
    {
        new DeckConfiguration { Key = "GoT", CvsFile = Resources.Load<TextAsset>("Decks/GoT") }
    };

    /// <summary>
    /// Pieces each player starts with, for 2, 3 and 4 players.
    /// </summary>
    public PlayerResourcesConfiguration[] ResourcesConfiguration =
    {
        new PlayerResourcesConfiguration { EmissaryCount = 8, ResearchStationCount = 3, SpaceStationCount = 2 },
        new PlayerResourcesConfiguration { EmissaryCount = 7, ResearchStationCount = 3, SpaceStationCount = 2 },
        new PlayerResourcesConfiguration { EmissaryCount = 6, ResearchStationCount = 3, SpaceStationCount = 2 }
    };
}

[Serializable]
public class PlayerResourcesConfiguration
{
    public int EmissaryCount;
    public int ResearchStationCount;
    public int SpaceStationCount;
}
