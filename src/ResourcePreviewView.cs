/*
 * Drives the seven slot views around one grid cell, turning board state into previews. It lights
 * the slots where a new emissary may be placed or where an emissary may teleport to, re-arms the
 * occupied slot for upgrade, return or teleport, and redraws that slot from the emissary's level.
 * Slot indices are fixed by the code: 0 TopLeft, 1 TopRight, 2 Bottom, 3 Center, 4 Top, 5 Left, 6
 * Right, so SlotsTile needs at least seven entries in that order. Each slot view decides for
 * itself whether it is occupied, by comparing its own position with the cell's emissary slot.
 * Previews are cleared through HideAllPreviews or by each slot's own reset on the
 * new-emissary-canceled message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using Prime31.MessageKit;
using Tools;
using UnityEngine.Advertisements;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class ResourcePreviewView : ExtendedMonoBehaviour
{
    /// <summary>
    /// Icon sources; the new-emissary previews read only index 0, and GetResorceSpriteIndex reads
    /// indices 0 to 2.
    /// </summary>
    public List<SpriteRenderer> ResourcesSprite;
    /// <summary>
    /// Order matters: the index of each entry is mapped to a TileSlotType position in both preview
    /// methods below.
    /// </summary>
    public List<ResourceSlotView> SlotsTile;
    /// <summary>
    /// Its GridCellLogic supplies the current tile side whose emissary slot is read by this view
    /// and by every slot's IsInUse.
    /// </summary>
    public GridCellView GridCellView;
    public Sprite upgradeSprite;


    /// <summary>
    /// True when at least one slot reports IsInUse; a slot whose check throws reports true, so an
    /// error also counts as in use.
    /// </summary>
    public bool AnySlotInuse {
        get {
               return SlotsTile.Count(i => i.IsInUse) > 0;
        }
    }

	protected override void Start ()
	{
		base.Start ();
        // The handler is empty; each ResourceSlotView registers its own observer for this message
        // and resets itself.
        MessageKit.addObserver(MessageTypes.OnActionNewEmissaryCanceled, OnActioNNewEmissaryCanceled);
    }

    public void PreviewSlotsEmissaryOnTile()
    {
        EnableAvailableSlotsForCurrentTile();
    }

    public void PreviewSlotsEmissaryForTeleport()
    {
        try
        {
           // Find returns null when no slot is occupied; the exception from the next call is then
           // only logged, not rethrown.
           var currentSlot = SlotsTile.Find(i => i.IsInUse);
           currentSlot.ShowForTeleport();
        }
        catch (Exception err)
        {
            GoTrianLog.LogError(err.Message);
        }
    }

    public void PreviewSlotsEmissaryToReturnOnTile()
    {
        // No null check here: a slot must already be in use before this is called.
        var currentSlot = SlotsTile.Find(i => i.IsInUse);
        currentSlot.ShowForReturn();
    }

    public void PreviewEmissaryToUpgrade()
    {
        var currentSlot = SlotsTile.Find(i => i.IsInUse);
        // Does nothing when no slot is occupied.
        if (currentSlot != null)
        {
            currentSlot.ShowForUpgrade();
        }
    }

    public void RefreshCurrentRessource()
    {
        // Requires GridCellLogic and its CurrentTileSide to be set, as they are dereferenced
        // without checks.
        var grid = GridCellView.GridCellLogic;
        var tile = grid.CurrentTileSide;
        var emissary = tile.EmissarySlot.Emissary;

        if (emissary != null)
        {
            var resource = SlotsTile.Find(i => i.IsInUse);
            Sprite resourceImage = new Sprite();
          
            // Level 1 uses background index 1; higher levels use 3 + level, e.g. level 2 gives
            // index 5 and level 3 gives index 6.
            if (emissary.CurrentLevel == 1)
            {
                resourceImage = AddonManager.Instance.emissaryBackground[1];
            }
            else
            {
                resourceImage = AddonManager.Instance.emissaryBackground[(3 + emissary.CurrentLevel)];
                // Level 2 passes true and any level above 2 passes false, which picks the rotation
                // animation in AnimateBackground.
                resource.AnimateBackground(emissary.CurrentLevel == 2);

            }


            // The slot found by IsInUse is assumed to exist here because the cell holds an
            // emissary.
            resource.ShowResource(resourceImage, emissary.Player);
            resource.ColliderActive(false);
            resource.PoitnerView.StopBlinking();
        }
        else
        {
            foreach (var resource in SlotsTile)
            {                
                resource.Hide();

            }
        }
        
        // Runs after both branches, so every collider ends disabled, including the one already
        // switched off above; a refresh leaves no slot clickable.
        foreach (var resource in SlotsTile)
        {            
            resource.ColliderActive(false);
        }
    }

    /// <summary>
    /// Slots are compared by reference; only the background shape objects of the others are
    /// deactivated, while icons, colliders and pointers stay as they are.
    /// </summary>
    public void HideAllSlostBut(ResourceSlotView slotViewToExclude)
    {
        foreach(var resource in SlotsTile)
        {
            if(resource!=slotViewToExclude)
            {
                resource.BackgroundShapeManager.gameObject.SetActive(false);
            }
        }
    }

    public void HideAllPreviews()
    {
        foreach (var resource in SlotsTile)
        {
            resource.Hide();
        }
    }

    /// <summary>
    /// Levels 1, 2 and 3 map to indices 0, 1 and 2; any other level, including 0 or negatives,
    /// falls back to index 2.
    /// </summary>
    private Sprite GetResorceSpriteIndex(int resourceLevel)
    {
        switch (resourceLevel)
        {
            case 1:
                return ResourcesSprite[0].sprite;
            case 2:
                return ResourcesSprite[1].sprite;
            case 3:
                return ResourcesSprite[2].sprite;
            default:
                return ResourcesSprite[2].sprite;
        }
    }


    private void EnableAvailableSlotsForCurrentTile()
    {
        // Uses the board's latest tile in preview, not this cell's tile.
        var tile = GameBoard.Logic.Board.LatestTileInPreview;

        // Sides flagged Exmiter get no new-emissary previews at all.
        if (tile.CurrentSideOnBoard.Exmiter)
        {
            return;
        }
        var emissarySlots = tile.CurrentSideOnBoard.GetEmissarySlots;

        if (emissarySlots.Count == 0)
        {
           return;
        }

        // A null sprite makes the slot keep its current icon; Center, Top, Left and Right are
        // skipped here on trade outpost sides.
        if (emissarySlots.Exists(i => i == TileSlotType.Center) && !tile.CurrentSideOnBoard.TradeOutpost)
        {          
            SlotsTile[3].ShowPreivews(null, 0, ResourceSlotActionType.NewEmissary);
        }

        if (emissarySlots.Exists(i => i == TileSlotType.Top) && !tile.CurrentSideOnBoard.TradeOutpost)
        {
            SlotsTile[4].ShowPreivews(null, 0, ResourceSlotActionType.NewEmissary);
        }

        if (emissarySlots.Exists(i => i == TileSlotType.Left) && !tile.CurrentSideOnBoard.TradeOutpost)
        {
            SlotsTile[5].ShowPreivews(null, 0, ResourceSlotActionType.NewEmissary);
        }

        if (emissarySlots.Exists(i => i == TileSlotType.Right) && !tile.CurrentSideOnBoard.TradeOutpost)
        {
            SlotsTile[6].ShowPreivews(null, 0, ResourceSlotActionType.NewEmissary);
        }
        else  if (emissarySlots.Exists(i => i == TileSlotType.Center) && tile.CurrentSideOnBoard.TradeOutpost)
        {
            SlotsTile[3].ShowPreivews(null, 0, ResourceSlotActionType.NewEmissary);
        }

        // Corner and Bottom slots ignore TradeOutpost and show the first resource icon.
        if (emissarySlots.Exists(i => i == TileSlotType.TopRight))
        {
            SlotsTile[1].ShowPreivews(ResourcesSprite[0].sprite, 0, ResourceSlotActionType.NewEmissary);
        }

        if (emissarySlots.Exists(i => i == TileSlotType.TopLeft))
        {
            SlotsTile[0].ShowPreivews(ResourcesSprite[0].sprite, 0, ResourceSlotActionType.NewEmissary);
        }

        if (emissarySlots.Exists(i => i == TileSlotType.Bottom))
        {
            SlotsTile[2].ShowPreivews(ResourcesSprite[0].sprite, 0, ResourceSlotActionType.NewEmissary);
        }
    }




    /// <summary>
    /// Prefers the cell's current tile and falls back to the latest tile in preview when the cell
    /// has no logic or no side.
    /// </summary>
    public void EnableSlotForEmissaryTeleport(Player playerEmissary)
    {
        var tile = GridCellView.GridCellLogic != null && GridCellView.GridCellLogic.CurrentTileSide != null ?
            GridCellView.GridCellLogic.CurrentTileSide.Tile : 
            GameBoard.Logic.Board.LatestTileInPreview;

        var emissarySlots = tile.CurrentSideOnBoard.GetEmissarySlots;


        var filteredSlots = new List<TileSlotType>();
        
        
        
        // A slot with no area is kept only if the side has planets or nebula connections; a slot
        // whose area is controlled is kept only for the teleporting player; an uncontrolled area
        // (id 0) is always kept.
        foreach (var slot in emissarySlots)
        {
            var area = tile.CurrentSideOnBoard.GetEmissarySlotArea(slot);
            if (area == null)
            {
                if (tile.CurrentSideOnBoard.PlanetsCount == 0 && tile.CurrentSideOnBoard.NebulaConnectionsCount == 0)
                {
                    continue;
                }

            }
            else if (area.PlayerControlledId != 0)
            {
                var targetPlayerId = area.PlayerControlledId;

                // The preview controller wins whenever it differs, e.g. controlled by 2 with
                // preview 3 compares 3 with the player's id.
                if (targetPlayerId != area.PlayerControlledWithPreviewId)
                {
                    targetPlayerId = area.PlayerControlledWithPreviewId;
                }

                if (targetPlayerId != playerEmissary.PlayerId)
                {
                    continue;
                }

            }
            filteredSlots.Add(slot);
        }



        

        if (filteredSlots.Exists(i => i == TileSlotType.Center) && !tile.CurrentSideOnBoard.TradeOutpost)
        {
            // The background is picked by player id, and the Color overload applies the player's
            // color after the base overload's current-player color.
            SlotsTile[3].ShowPreivews(AddonManager.Instance.emissaryBackground[playerEmissary.PlayerId], playerEmissary.Color, 0.5f, ResourceSlotActionType.Teleport);
        }

        if (filteredSlots.Exists(i => i == TileSlotType.TopLeft))
        {
            SlotsTile[0].ShowPreivews(AddonManager.Instance.emissaryBackground[playerEmissary.PlayerId], playerEmissary.Color, 0.5f, ResourceSlotActionType.Teleport);
        }

        if (filteredSlots.Exists(i => i == TileSlotType.TopRight))
        {
            SlotsTile[1].ShowPreivews(AddonManager.Instance.emissaryBackground[playerEmissary.PlayerId], playerEmissary.Color, 0.5f, ResourceSlotActionType.Teleport);
        }

        if (filteredSlots.Exists(i => i == TileSlotType.Bottom))
        {
            SlotsTile[2].ShowPreivews(AddonManager.Instance.emissaryBackground[playerEmissary.PlayerId], playerEmissary.Color, 0.5f, ResourceSlotActionType.Teleport);
        }

        if (filteredSlots.Exists(i => i == TileSlotType.Top))
        {
            SlotsTile[4].ShowPreivews(AddonManager.Instance.emissaryBackground[playerEmissary.PlayerId], playerEmissary.Color, 0.5f, ResourceSlotActionType.Teleport);
        }

        if (filteredSlots.Exists(i => i == TileSlotType.Left))
        {
            SlotsTile[5].ShowPreivews(AddonManager.Instance.emissaryBackground[playerEmissary.PlayerId], playerEmissary.Color, 0.5f, ResourceSlotActionType.Teleport);
        }

        if (filteredSlots.Exists(i => i == TileSlotType.Right))
        {
            SlotsTile[6].ShowPreivews(AddonManager.Instance.emissaryBackground[playerEmissary.PlayerId], playerEmissary.Color, 0.5f, ResourceSlotActionType.Teleport);
        }


    }


    void OnActioNNewEmissaryCanceled()
    {
    }
}
