using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Extensions;
using Campaign.Logic;
using GameBoard.Logic;
using GameBoard.Logic.Areas;
using Prime31.MessageKit;
using UnityEngine;

/// <summary>
/// Player Class.
/// </summary>
[Serializable]
public class Player
{
    public int PlayerNumber;
    public int PlayerId;
    private bool _isAI;


    /// <summary>
    /// Creates one emissary per allowed slot, with ids 0 to emissary-1, and subscribes to
    /// OnClearLevel2 to reset state.
    /// </summary>
    public Player(int emissary, int researchStation, int spaceStation, int playerId, AiType aiType, Color color)
    {
        MaxEmissaries = emissary;
        MaxResearchStation = researchStation;
        MaxSpaceStation = spaceStation;
        if (aiType != AiType.None)
        {
            Ai = new Assets.Scripts.Player.Ai.AI(aiType, this);
        }
        Color = color;
        PlayerId = playerId;

        Emissares = new List<Emissary>();
        ClosedAreas = new List<IArea>();
        for (int i = 0; i < emissary; i++)
        {
            Emissares.Add(new Emissary(this, i));
        }

        Minerals = new List<Mineral>();

        // OnClear removes the observer, as the players are dropped after each OnClearLevel2 reset.
        MessageKit.addObserver(MessageTypes.OnClearLevel2, OnClear);
    }

    public Player(int emissary, int researchStation, int spaceStation, int playerId, AiType aiType, Color color, PlayerNetwork playerNetwork) : this(emissary, researchStation, spaceStation, playerId, aiType, color)
    {
        PlayerNetwork = playerNetwork;
    }

    public int CurrentResearchStation
    {
        get
        {
            // Levels 2 and 3 both use up a research station, so a space station still counts
            // against the research limit. Example: Max 3, one level-2 and one level-3 gives 1.
            var count = Emissares.Count(i => i.CurrentLevel == 2) + Emissares.Count(i => i.CurrentLevel == 3);
            return MaxResearchStation - count;
        }
    }

    public int CurrentSpaceStation
    {
        get
        {
            // Only level 3 uses up a space station.
            var count = Emissares.Count(i => i.CurrentLevel == 3);
            return MaxSpaceStation - count;
        }
    }

    /// <summary>
    /// Gets the minerals.
    /// </summary>
    /// <value>
    /// The minerals.
    /// </value>
    public List<Mineral> Minerals { get; protected set; }

    /// <summary>
    /// Gets the minerals count.
    /// </summary>
    public int MineralsCount
    {
        get { return Minerals.Count; }
    }

    /// <summary>
    /// Gets the can make research count.
    /// </summary>
    /// <value>
    /// The can make research count.
    /// </value>
    public int ResearchCount { get; protected set; }

    /// <summary>
    /// Gets the max size of the research.
    /// </summary>
    /// <value>
    /// The max size of the research.
    /// </value>
    public int MaxResearchStation { get; protected set; }

    /// <summary>
    /// Gets the max number of space stations.
    /// </summary>
    public int MaxSpaceStation { get; protected set; }

    /// <summary>
    /// Gets the emissaries.
    /// </summary>
    /// <value>
    /// The emissaries.
    /// </value>
    public int MaxEmissaries { get; protected set; }

    /// <summary>
    /// Gets the get emissary on board count.
    /// </summary>
    /// <value>
    /// The get emissary on board count.
    /// </value>
    public int GetEmissaryOnBoardCount
    {
        get { return Emissares.Count(i => i.IsOnBoard); }
    }

    /// <summary>
    /// Gets the get available emissary.
    /// </summary>
    /// <value>
    /// The get available emissary.
    /// </value>
    public int GetAvailableEmissary
    {
        get { return Emissares.Count(i => i.IsOnBoard == false); }
    }

    /// <summary>
    /// Gets the emissaries.
    /// </summary>
    public List<Emissary> Emissares { get; protected set; }

    /// <summary>
    /// Gets Closed Areas.
    /// </summary>
    /// <value>
    /// The closed areas.
    /// </value>
    public List<IArea> ClosedAreas { get; protected set; }

    /// <summary>
    /// Gets the ai.
    /// </summary>
    /// <value>
    /// The ai.
    /// </value>
    public AiBehaviour Ai { get; protected set; }

    public Color Color { get; protected set; }

    public bool IsNetworkPlayer
    {
        get { return PlayerNetwork != null; }
    }

    public PlayerNetwork PlayerNetwork { get; protected set; }

    /// <summary>
    /// Gets a value indicating whether this instance is ai.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is ai; otherwise, <c>false</c>.
    /// </value>
    public bool IsAi
    {
        get { return Ai != null; }
    }

    /// <summary>
    /// Called when [clear].
    /// </summary>
    private void OnClear()
    {
        ResearchCount = 0;
        Minerals.Clear();
        // DeUse refuses upgraded emissaries, so after a reset those stay on their tiles at their
        // level.
        Emissares.ForEach(i => i.DeUse());
        ClosedAreas.Clear();
        MessageKit.removeObserver(MessageTypes.OnClearLevel2, OnClear);
    }

    /// <summary>
    /// Collects the mineral.
    /// </summary>
    /// <param name="mineral">The mineral.</param>
    public void CollectMineral(Mineral mineral)
    {
        Minerals.Add(mineral);
    }

    /// <summary>
    /// Collects the minerals.
    /// </summary>
    /// <param name="minerals">The minerals.</param>
    public void CollectMinerals(List<Mineral> minerals)
    {
        // Unlike CollectMineral, this also stamps the owner id on each mineral.
        Minerals.AddRange(minerals);
        minerals.ForEach(i => i.OwnerPlayerId = PlayerId);
    }

    /// <summary>
    /// Closes the area.
    /// </summary>
    /// <param name="area">The area.</param>
    public void CloseArea(IArea area)
    {
        // AddDistinct keeps the same area from being scored twice in AreasScore.
        ClosedAreas.AddDistinct(area);
        // Board.LatestTile must be set when an area closes, or the log line throws.
        Tools.GoTrianLog.Log(string.Format("Closed Area type {0} Last tile {1} Points {2}", area.AreaType, Board.LatestTile.Index, area.ScoreValue));
    }
   

    /// <summary>
    /// Do Research.
    /// </summary>
    public void DoResearch()
    {
        ResearchCount++;
    }

    /// <summary>
    /// Gets the minerals score.
    /// </summary>
    /// <value>
    /// The minerals score.
    /// </value>
    public int MineralsScore
    {
        get { return MineralsCount * GameMechanics.MineralBaseValue; }
    }

    /// <summary>
    /// Gets the areas score.
    /// </summary>
    /// <value>
    /// The areas score.
    /// </value>
    public int AreasScore
    {
        get { return ClosedAreas.Sum(x => x.ScoreValue); }
    }

    /// <summary>
    /// Gets the TotalResearchScore
    /// </summary>
    /// <value>
    /// The score.
    /// </value>
    public int ResearchScore
    {
        get
        {
            // Research scores nothing in games that exclude emissaries.
            if (GameWorkflow.Excludes.Contains(ExcludeType.Emissary)) return 0;

            return ResearchCount * GameMechanics.ResarchBaseValue;
        }
    }

    /// <summary>
    /// Gets the infrastructure score.
    /// </summary>
    /// <value>
    /// The score.
    /// </value>
    public int InfrastructureScore
    {
        get
        {
            // Counts only closed areas whose PlayerControlledId matches this player. Ties are
            // settled by however that id is set.
            return (Board.ClosedArea.NebulaAreas.Where(x => x.PlayerControlledId == PlayerId).Sum(y => y.InfrastructureScoreValue))
                + (Board.ClosedArea.PlanetaryAreas.Where(x => x.PlayerControlledId == PlayerId).Sum(y => y.InfrastructureScoreValue));
        }
    }

    /// <summary>
    /// Gets the total score.
    /// </summary>
    /// <value>
    /// The score.
    /// </value>
    public int TotalScore
    {
        get
        {
            // Example: areas 10, 3 minerals at base value 2, 2 research at base value 3,
            // infrastructure 4 gives 10+6+6+4 = 26.
            return (AreasScore + MineralsScore + ResearchScore + InfrastructureScore);
        }
    }

    public static Player GetCurrent()
    {
        return Singleton<GameWorkflow>.Instance.CurrentPlayerTurn;
    }
}
