/*
 * Represents one clickable slot around a grid cell, showing previews or an occupied emissary and
 * turning a click into a board action. Each Show method stores the pending action in
 * _slotActionType and sets the collider, and Hide clears both. OnClick branches on whether the
 * cell already holds an emissary: if it does, it upgrades, returns or teleports that emissary; if
 * not, it places a new or teleported emissary and refreshes the whole board. The slot also resets
 * itself when the new-emissary-canceled message is sent.
 */
using System;
using Prime31;
using Prime31.MessageKit;
using Prime31.ZestKit;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class ResourceSlotView : ExtendedMonoBehaviour
{
    /// <summary>
    /// Enabled only while the slot should accept clicks.
    /// </summary>
    public CircleCollider2D CircleCollider2D;
    public SpriteRenderer ResourceSpriteIcon;
    public ResourceBackgroundShapeView BackgroundShapeManager;

    public ResourcePreviewView ResourcePreviewView;
    public ResourcePoitnerView PoitnerView;
    /// <summary>
    /// Action OnClick carries out; set by the Show methods and reset to None by Hide.
    /// </summary>
    public ResourceSlotActionType _slotActionType;
        
    /// <summary>
    /// Compared with the cell's emissary slot in IsInUse and passed to BoardView when placing.
    /// </summary>
    public TileSlotType TileSlotType;



    protected override void Start()
	{
		base.Start();
        MessageKit.addObserver(MessageTypes.OnActionNewEmissaryCanceled, ResetSlot);
    }

    public bool IsInUse
    {
        get
        {
            try
            {
                // True only when the cell holds an emissary and that emissary sits in this slot's
                // position.
                return ResourcePreviewView.GridCellView.GridCellLogic.CurrentTileSide.EmissarySlot.Emissary != null && ResourcePreviewView.GridCellView.GridCellLogic.CurrentTileSide.EmissarySlot.TileSlot == TileSlotType;
            }
            catch (Exception ex)
            {
                Tools.GoTrianLog.LogError("Trying to use tile but something is wrong" + ex.Message);
                // Any exception along the reference chain makes the slot report itself as in use.
                return true;
            }
            
        }
    }

    public void ShowPreivews(Sprite sprite, Color color, float alphaValue, ResourceSlotActionType slotActionType)
    {
        // Order matters: the passed color is applied after the overload sets the current player's
        // color, so it replaces that whole color.
        ShowPreivews(sprite, alphaValue, slotActionType);
        ResourceSpriteIcon.color = color;
    }

    public void ShowPreivews(Sprite sprite, float alphaValue, ResourceSlotActionType slotActionType)
    {
        // Unity's object test: a null or destroyed sprite leaves the existing icon in place.
        if (sprite)
        {
            ResourceSpriteIcon.sprite = sprite;
        }
        ResourceSpriteIcon.color = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.Color;
        CircleCollider2D.enabled = true;
        _slotActionType = slotActionType;
        // Applied after the color is set, so the alpha lands on the current player's color.
        SetTransparent(alphaValue);

        if (slotActionType == ResourceSlotActionType.Teleport)
        {
            PoitnerView.StartBlinkingForTeleport();
        }
        else
        {
            PoitnerView.StartBlinking(sprite);
        }

    }

    public void ShowForUpgrade()
    {
        // Upgrade is the only armed state that also turns the background shape back on.
        PoitnerView.StartBlinking(this.ResourcePreviewView.upgradeSprite);
        BackgroundShapeManager.gameObject.SetActive(true);

        ColliderActive(true);
        _slotActionType = ResourceSlotActionType.Upgrade;
    }

    public void ShowForReturn()
    {

        PoitnerView.StartBlinking(null);
        
        ColliderActive(true);
        _slotActionType = ResourceSlotActionType.Return;
    }
    public void ShowForTeleport()
    {
        PoitnerView.StartBlinkingForTeleport();
       
        ColliderActive(true);
        _slotActionType = ResourceSlotActionType.Teleport;
    }

    /// <summary>
    /// The icon is tinted at half the player's brightness, while the pointer gets the full player
    /// color.
    /// </summary>
    public void ShowResource(Sprite sprite, Player player)
    {
        if (sprite)
        {
            ResourceSpriteIcon.sprite = sprite;
        }
        BackgroundShapeManager.gameObject.SetActive(true);
        BackgroundShapeManager.ShowBackgroundForPlayer(player);
        SetTransparent(1.0f);
        ResourceSpriteIcon.sprite = sprite;
        ResourceSpriteIcon.color = ChangeColorBrightness(player.Color, 0.5f);
        PoitnerView.SpriteRenderer.color = player.Color;

    }
    public void AnimateBackground(bool isResearchStation)
    {
        // Animation.Play by default stops other clips on the same layer, so for false the second
        // clip replaces the first.
        BackgroundShapeManager.myAnimation.Play("ResearchStationRotate");
        if (!isResearchStation)
        {
            BackgroundShapeManager.myAnimation.Play("SpaceStationRotate");
        }
    }

    public void ColliderActive(bool active)
    {
        CircleCollider2D.enabled = active;
    }

    /// <summary>
    /// Full reset: no icon, hidden background, no collider, no action, full alpha and no blinking.
    /// </summary>
    public void Hide()
    {
        ResourceSpriteIcon.sprite = null;
        BackgroundShapeManager.Hide();
        BackgroundShapeManager.gameObject.SetActive(false);
        CircleCollider2D.enabled = false;
        _slotActionType = ResourceSlotActionType.None;
        SetTransparent(1.0f);
        PoitnerView.StopBlinking();
        PoitnerView.StopBlinking();
    }

    private void HideCircle()
    {
        Hide();
        // Unlike ResetSlot, this also asks the board view to refresh resources.
        Singleton<BoardView>.Instance.RefreshResources();
    }

    public void ResetSlot()
    {
        Hide();
    }

    public void OnClick()
    {
        var grid = ResourcePreviewView.GridCellView.GridCellLogic;

        Emissary emissaryBelowMouse = null;

        if (grid != null && grid.CurrentTileSide != null)
        {
            var tile = grid.CurrentTileSide;
            emissaryBelowMouse = tile.EmissarySlot.Emissary;
        }

        if (emissaryBelowMouse != null)
        {
            // Clicks on another player's emissary are ignored unless the slot is armed for
            // teleport.
            if (_slotActionType != ResourceSlotActionType.Teleport &&  emissaryBelowMouse.Player.PlayerId != Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId)
            {
                return;
            }
            // None and NewEmissary do nothing here but still trigger the bounce below.
            switch (_slotActionType)
            {
                case ResourceSlotActionType.Upgrade:
                    PoitnerView.StopBlinking();
                    Singleton<BoardView>.Instance.UpgradeEmissaryOnLogicBoard(emissaryBelowMouse);
                    break;
                case ResourceSlotActionType.Return:
                    Singleton<BoardView>.Instance.ReturnEmissaryOnLogicBoard(emissaryBelowMouse);
                    Hide();
                    break;
                case ResourceSlotActionType.Teleport:
                    Singleton<BoardView>.Instance.PreviewEmissaryTeleportDestination(emissaryBelowMouse);
                    break;
            }
            BounceNewTile();
        }
        else
        {
            // With no emissary in the cell, the target tile is the cell's tile, or the latest tile
            // in preview when the cell has none.
            var tile = ResourcePreviewView.GridCellView.GridCellLogic != null && ResourcePreviewView.GridCellView.GridCellLogic.CurrentTileSide != null ? ResourcePreviewView.GridCellView.GridCellLogic.CurrentTileSide.Tile : GameBoard.Logic.Board.LatestTileInPreview;

            switch (_slotActionType)
            {
                case ResourceSlotActionType.NewEmissary:
                    Singleton<BoardView>.Instance.PutEmissaryOnLogicBoard(tile, TileSlotType);
                    break;
                case ResourceSlotActionType.Teleport:
                    Singleton<BoardView>.Instance.PutEmissaryOnLogicBoardFromTeleport(tile, TileSlotType);
                    break;

            }

            
            BounceNewTile();
            // After a placement every preview around the cell is cleared before the board is
            // refreshed.
            ResourcePreviewView.HideAllPreviews();
            Singleton<BoardView>.Instance.RefreshResources();
        }
    }

    public void SetTransparent(float value)
    {
        var curentColor = ResourceSpriteIcon.color;
        // Only alpha changes; the RGB tint stays.
        curentColor.a = value;
        ResourceSpriteIcon.color = curentColor;
    }

    void BounceNewTile()
    {
        // Scales to 0.6 over 0.5 seconds and back, as a ping-pong loop.
        transform.ZKlocalScaleTo(new Vector3(0.6f,0.6f,1f),0.5f).setLoops(LoopType.PingPong).start();
    }

    public static Color ChangeColorBrightness(Color color, float correctionFactor)
    {
       float red = color.r;
       float green = color.g;
       float blue = color.b;

        // Any channel above 1 makes all three be read as 0–255 values and divided down first.
        if (red > 1 || green > 1 || blue > 1)
        {
            red = red / 255;
            green = green / 255;
            blue = blue / 255;
        }

        // Example: (0.8, 0.4, 0.2) with factor 0.5 gives (0.4, 0.2, 0.1); alpha is always 1 in the
        // result.
        red *= correctionFactor;
        green *= correctionFactor;
        blue *= correctionFactor;

         return new Color(red, green, blue);
    }




}
