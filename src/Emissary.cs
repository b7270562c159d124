using GameBoard.Logic;
using GameBoard.Logic.Areas;
using GameBoard.Logic.Decks.Tile;

/// <summary>
/// Emissary Class.
/// </summary>
public class Emissary
{
    private GameBoard.Logic.Areas.IArea _area;
    public int InternalId;

    public Emissary(Player player, int id)
    {
        CurrentLevel = 1;
        Player = player;
        InternalId = id;
    }

    public int CurrentLevel { get; protected set; }

    public Tile CurrentTile { get; protected set; }

    /// <summary>
    /// Level 1 is a plain emissary, 2 a research station, 3 a space station.
    /// </summary>
    public bool CanBeUpgradeToResearchStation
    {
        get { return CurrentLevel == 1; }
    }

    public bool CanBeUpgradeToSpaceStation
    {
        get { return CurrentLevel == 2; }
    }

    /// <summary>
    /// Gets the owning player.
    /// </summary>
    public Player Player { get; private set; }
	
    public IArea Area {
        get { return _area; } 
    }

    public void SetArea(IArea area)
    {
        _area = area;
    }
    /// <summary>
    /// Gets a value indicating whether this instance is on board.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is on board; otherwise, <c>false</c>.
    /// </value>
    public bool IsOnBoard
    {
        get { return CurrentTile != null; }
    }

    /// <summary>
    /// Uses the tile.
    /// </summary>
    /// <param name="tile">The tile.</param>
    public void Use(Tile tile)
    {
        CurrentTile = tile;
    }
    /// <summary>
    /// Upgrades to research station.
    /// </summary>
    public void UpgradeToResearchStation()
    {
        // A wrong level or a station limit of 0 refuses the upgrade.
        if (!CanBeUpgradeToResearchStation || Player.MaxResearchStation <= 0)
        {
            return;
        }

        Upgrade();
    }

    /// <summary>
    /// Upgrades to space station.
    /// </summary>
    public void UpgradeToSpaceStation()
    {
        if (!CanBeUpgradeToSpaceStation || Player.MaxSpaceStation <= 0)
        {
            return;
        }

        Upgrade();
    }

    private void Upgrade()
    {
        // Level is raised before the mineral check, which reads the new level.
        CurrentLevel++;

        CheckIfInNebulaAndAddNewMineral();

        if (OnEmissaryUpgrade != null)
        {
            OnEmissaryUpgrade.Invoke(this);
        }
    }

    private void CheckIfInNebulaAndAddNewMineral()
    {
        // Reads CurrentTile without a null check, so upgrading an emissary that is off the board
        // throws here.
        if (!CurrentTile.IsInClosedNebulaArea)
            return;

        NebulaArea nebula = Board.ClosedArea.GetNebulaArea(CurrentTile);
        // Reaching level 2 adds 1 mineral to the nebula; any other new level (3) adds 2.
        nebula.AddMinerals(CurrentLevel == 2 ? 1 : 2);
    }
    /// <summary>
    /// Removes the emissary from its tile.
    /// </summary>
    public bool DeUse()
    {
        // Emissaries that have been upgraded stay on their tile; only level 1 can be removed, and
        // false reports the refusal.
        if (CurrentLevel > 1)
        {
            return false;
        }

        CurrentTile = null;
        _area = null;

        return true;
    }

    /// <summary>
    /// On emissary upgrade event delegate.
    /// </summary>
    public event EmissaryDelegate OnEmissaryUpgrade;

    #region Nested type: EmissaryDelegate

    /// <summary>
    /// Emissary Delegate.
    /// 
    /// For Raising Evetns from Emissary
    /// </summary>
    /// <param name="emissary">The emissary.</param>
    public delegate void EmissaryDelegate(Emissary emissary);

    #endregion
}
