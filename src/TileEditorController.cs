/*
 * Mirrors inspector checkboxes onto a TileEditor. Each public flag has a private twin that holds
 * the value last sent. Each Update compares every pair, calls TileEditor.UpdateTile with the
 * element type, area and new value only where they differ, then copies the flag into its twin.
 * Because of ExecuteInEditMode this also runs while a scene is being edited. CleanTile sets every
 * flag off and every twin on, so the next Update sends an off call for each element; Clone instead
 * copies each child object's active state from another tile.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TileEditorController : MonoBehaviour
{
    /// <summary>
    /// Awake overwrites this with the TileEditor on the same GameObject, so a value set in the
    /// inspector does not survive Awake.
    /// </summary>
    [Header("TileEditor")]
    public TileEditor tileEditor;
    List<bool> elementsBooleans;

    #region BOOLEANS
    /// <summary>
    /// Each public flag below is the requested state of one element, and the underscore twin after
    /// it is the state last passed to UpdateTile. Twins start false, so on the first Update only
    /// flags that are true produce a call.
    /// </summary>
    [Header("Nebulas")]
    public bool nebulaCenter;
    bool _nebulaCenter;
    public bool nebulaLeft;
    bool _nebulaLeft;
    public bool nebulaRight;
    bool _nebulaRight;
    public bool nebulaTop;
    bool _nebulaTop;

    /// <summary>
    /// Corner and big-side details share the type NEBULA_DETAILS and differ only in area: the
    /// corners map to TOP_LEFT, TOP_RIGHT and BOTTOM, and the big sides to TOP, LEFT and RIGHT.
    /// </summary>
    [Header("Nebulas Details")]
    public bool nebulaCornerTopLeft;
    bool _nebulaCornerTopLeft;
    public bool nebulaCornerTopRight;
    bool _nebulaCornerTopRight;
    public bool nebulaCornerBottom;
    bool _nebulaCornerBottom;
    public bool nebulaSideBigTop;
    bool _nebulaSideBigTop;
    public bool nebulaSideBigLeft;
    bool _nebulaSideBigLeft;
    public bool nebulaSideBigRight;
    bool _nebulaSideBigRight;

    [Header("Gases")]
    public bool gasLeft;
    bool _gasLeft;
    public bool gasRight;
    bool _gasRight;
    public bool gasTop;
    bool _gasTop;

    [Header("Connections")]
    public bool connectionTopRight;
    bool _connectionTopRight;
    public bool connectionTopLeft;
    bool _connectionTopLeft;
    public bool connectionBottom;
    bool _connectionBottom;

    [Header("Planetary Connections")]
    public bool planetConnectionTop;
    bool _planetConnectionTop;
    public bool planetConnectionLeft;
    bool _planetConnectionLeft;
    public bool planetConnectionRight;
    bool _planetConnectionRight;


    /// <summary>
    /// planetCenter is sent as PLANET, while the three mini planets are sent as PLANET_MINI.
    /// </summary>
    [Header("Planets")]
    public bool planetCenter;
    bool _planetCenter;
    public bool miniPlanetTop;
    bool _miniPlanetTop;
    public bool miniPlanetLeft;
    bool _miniPlanetLeft;
    public bool miniPlanetRight;
    bool _miniPlanetRight;

    /// <summary>
    /// Exmitters, trade outposts, teleports, extractors and wormholes each cover the same seven
    /// areas: CENTER, BOTTOM, TOP_LEFT, TOP_RIGHT, TOP, LEFT and RIGHT.
    /// </summary>
    [Header("Exmitters")]
    public bool exmitterCenter;
    bool _exmitterCenter;
    public bool exmitterBottom;
    bool _exmitterBottom;
    public bool exmitterTopLeft;
    bool _exmitterTopLeft;
    public bool exmitterTopRight;
    bool _exmitterTopRight;
    public bool exmitterTop;
    bool _exmitterTop;
    public bool exmitterLeft;
    bool _exmitterLeft;
    public bool exmitterRight;
    bool _exmitterRight;

    [Header("Trade Outposts")]
    public bool tradeOutpostCenter;
    bool _tradeOutpostCenter;
    public bool tradeOutpostBottom;
    bool _tradeOutpostBottom;
    public bool tradeOutpostTopLeft;
    bool _tradeOutpostTopLeft;
    public bool tradeOutpostTopRight;
    bool _tradeOutpostTopRight;
    public bool tradeOutpostTop;
    bool _tradeOutpostTop;
    public bool tradeOutpostLeft;
    bool _tradeOutpostLeft;
    public bool tradeOutpostRight;
    bool _tradeOutpostRight;

    [Header("Teleports")]
    public bool teleportCenter;
    bool _teleportCenter;
    public bool teleportBottom;
    bool _teleportBottom;
    public bool teleportTopLeft;
    bool _teleportTopLeft;
    public bool teleportTopRight;
    bool _teleportTopRight;
    public bool teleportTop;
    bool _teleportTop;
    public bool teleportLeft;
    bool _teleportLeft;
    public bool teleportRight;
    bool _teleportRight;

    [Header("Extractors")] public bool extractorCenter;
    bool _extractorCenter;
    public bool extractorBottom;
    bool _extractorBottom;
    public bool extractorTopLeft;
    bool _extractorTopLeft;
    public bool extractorTopRight;
    bool _extractorTopRight;
    public bool extractorTop;
    bool _extractorTop;
    public bool extractorLeft;
    bool _extractorLeft;
    public bool extractorRight;
    bool _extractorRight;

    /// <summary>
    /// Wormhole, sun and crystal flags are checked together in CheckDLC, the last check of each
    /// Update.
    /// </summary>
    [Header("DLC wormholes")] public bool wormholeCenter;
    bool _wormholeCenter;
    public bool wormholeBottom;
    bool _wormholeBottom;
    public bool wormholeTopLeft;
    bool _wormholeTopLeft;
    public bool wormholeTopRight;
    bool _wormholeTopRight;
    public bool wormholeTop;
    bool _wormholeTop;
    public bool wormholeLeft;
    bool _wormholeLeft;
    public bool wormholeRight;
    bool _wormholeRight;

    [Header("DLC suns")] public bool sunCenter;
    bool _sunCenter;

    /// <summary>
    /// Crystals use LEFT, RIGHT, TOP and CENTER, with no BOTTOM area.
    /// </summary>
    [Header("DLC crystals")] public bool crystalLeft;
    bool _crystalLeft;
    public bool crystalRight;
    bool _crystalRight;
    public bool crystalTop;
    bool _crystalTop;
    public bool crystalCenter;
    bool _crystalCenter;
    #endregion

    void Awake()
    {
        // Needs a TileEditor on this same GameObject. Without one the field becomes null, and the
        // first flag that differs from its twin fails when UpdateTile is called on it.
        tileEditor = GetComponent<TileEditor>();
    }

    /// <summary>
    /// Puts the tile into a state where every element is switched off on the next Update: twins are
    /// set true and flags false, so every pair differs. Example: nebulaCenter false against
    /// _nebulaCenter true makes CheckNebulas call UpdateTile(NEBULA, CENTER, false) and set the
    /// twin to false; on the next frame the pair matches and no call is made. UpdateTile is not
    /// called here, so nothing visible changes until Update runs.
    /// </summary>
    public void CleanTile()
    {
        // First block: the twin of every non-DLC element is set true.
        _nebulaCenter = true;
        _nebulaLeft = true;
        _nebulaRight = true;
        _nebulaTop = true;
        _nebulaCornerTopLeft = true;
        _nebulaCornerTopRight = true;
        _nebulaCornerBottom = true;
        _nebulaSideBigTop = true;
        _nebulaSideBigLeft = true;
        _nebulaSideBigRight = true;
        _gasLeft = true;
        _gasRight = true;
        _gasTop = true;
        _connectionBottom = true;
        _connectionTopLeft = true;
        _connectionTopRight = true;
        _planetCenter = true;
        _planetConnectionLeft = true;
        _planetConnectionRight = true;
        _planetConnectionTop = true;
        _miniPlanetLeft = true;
        _miniPlanetRight = true;
        _miniPlanetTop = true;
        _exmitterBottom = true;
        _exmitterCenter = true;
        _exmitterTopLeft = true;
        _exmitterTopRight = true;
        _exmitterTop = true;
        _exmitterLeft = true;
        _exmitterRight = true;
        _extractorBottom = true;
        _extractorCenter = true;
        _extractorLeft = true;
        _extractorRight = true;
        _extractorTop = true;
        _extractorTopLeft = true;
        _extractorTopRight = true;
        _tradeOutpostBottom = true;
        _tradeOutpostCenter = true;
        _tradeOutpostTopLeft = true;
        _tradeOutpostTopRight = true;
        _tradeOutpostTop = true;
        _tradeOutpostLeft = true;
        _tradeOutpostRight = true;
        _teleportBottom = true;
        _teleportCenter = true;
        _teleportTopLeft = true;
        _teleportTopRight = true;
        _teleportTop = true;
        _teleportLeft = true;
        _teleportRight = true;

        // Second block: the matching flags are set false. The order of the two blocks does not
        // matter, since nothing reads these fields until Update.
        nebulaCenter = false;
        nebulaLeft = false;
        nebulaRight = false;
        nebulaTop = false;
        nebulaCornerTopLeft = false;
        nebulaCornerTopRight = false;
        nebulaCornerBottom = false;
        nebulaSideBigTop = false;
        nebulaSideBigLeft = false;
        nebulaSideBigRight = false;
        gasLeft = false;
        gasRight = false;
        gasTop = false;
        connectionBottom = false;
        connectionTopLeft = false;
        connectionTopRight = false;
        planetCenter = false;
        planetConnectionLeft = false;
        planetConnectionRight = false;
        planetConnectionTop = false;
        miniPlanetLeft = false;
        miniPlanetRight = false;
        miniPlanetTop = false;
        exmitterBottom = false;
        exmitterCenter = false;
        exmitterTopLeft = false;
        exmitterTopRight = false;
        exmitterTop = false;
        exmitterLeft = false;
        exmitterRight = false;
        extractorBottom = false;
        extractorCenter = false;
        extractorLeft = false;
        extractorRight = false;
        extractorTop = false;
        extractorTopLeft = false;
        extractorTopRight = false;
        tradeOutpostBottom = false;
        tradeOutpostCenter = false;
        tradeOutpostTopLeft = false;
        tradeOutpostTopRight = false;
        tradeOutpostTop = false;
        tradeOutpostLeft = false;
        tradeOutpostRight = false;
        teleportBottom = false;
        teleportCenter = false;
        teleportTopLeft = false;
        teleportTopRight = false;
        teleportTop = false;
        teleportLeft = false;
        teleportRight = false;
        // DLC elements set flag and twin in pairs, with the same end state as the two blocks
        // above.
        wormholeCenter = false;
        _wormholeCenter = true;
        wormholeBottom = false;
        _wormholeBottom = true;
        wormholeTopLeft = false;
        _wormholeTopLeft = true;
        wormholeTopRight = false;
        _wormholeTopRight = true;
        wormholeTop = false;
        _wormholeTop = true;
        wormholeLeft = false;
        _wormholeLeft = true;
        wormholeRight = false;
        _wormholeRight = true;
        sunCenter = false;
        _sunCenter = true;
        crystalLeft = false;
        _crystalLeft = true;
        crystalRight = false;
        _crystalRight = true;
        crystalTop = false;
        _crystalTop = true;
        crystalCenter = false;
        _crystalCenter = true;
    }

    /// <summary>
    /// Makes this tile's child objects match the base tile's active and inactive pattern, by
    /// position in the hierarchy. It touches no flag or twin, so Update sends no calls because of
    /// it.
    /// </summary>
    public void Clone(TileEditorController baseTileEditorController)
    {
        // Shuffler components in all children, inactive ones included, are disabled first and stay
        // disabled after the copy.
        Shuffler[] shuffler = GetComponentsInChildren<Shuffler>(true);
        foreach (Shuffler shuffle in shuffler)
        {
            shuffle.enabled = false;
        }
        // Both arrays list the root Transform first and then all descendants depth-first, with
        // inactive ones included because of the true argument. The mapping is purely by index, so
        // both tiles must share the same hierarchy layout, and the base needs at least as many
        // Transforms as this tile or indexing it throws IndexOutOfRangeException.
        Transform[] clone = GetComponentsInChildren<Transform>(true);
        Transform[] baseTransform = baseTileEditorController.gameObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < clone.Length; i++)
        {
            // activeSelf copies each object's own flag, not whether it is visible through its
            // parents. Index 0 is the root, so this GameObject takes the base root's active state;
            // if that is inactive, this component stops receiving Update calls.
            clone[i].gameObject.SetActive(baseTransform[i].gameObject.activeSelf);
        }

    }

    /// <summary>
    /// With ExecuteInEditMode, Unity also calls this in the editor when the scene changes, so
    /// ticking a checkbox in the inspector updates the tile outside Play mode.
    /// </summary>
    void Update()
    {
        UpdateTileEditor();
    }

    /// <summary>
    /// Sends the parts whose flag changed to the tile editor.
    /// </summary>
    void UpdateTileEditor()
    {
        // This order fixes the order of UpdateTile calls within one frame when several flags
        // changed at once, for example right after CleanTile.
        CheckNebulas();
        CheckNebulasDetails();
        CheckGases();
        CheckConnections();
        CheckPlanetConnections();
        CheckPlanets();
        CheckExmitters();
        CheckTradeOutposts();
        CheckTeleports();
        CheckExtractors();
        CheckDLC();
    }

    /// <summary>
    /// Treats wormholes, the sun and crystals like the other checks: a call only where flag and
    /// twin differ, then the twin is synced.
    /// </summary>
    void CheckDLC()
    {
        if (wormholeCenter != _wormholeCenter)
        {
            // Example: ticking wormholeCenter sends UpdateTile(WORMHOLE, CENTER, true) once;
            // unticking it later sends the same call with false.
            tileEditor.UpdateTile(TileElementType.WORMHOLE, TileElementAreaType.CENTER, wormholeCenter);
            _wormholeCenter = wormholeCenter;
        }
        if (wormholeBottom != _wormholeBottom)
        {
            tileEditor.UpdateTile(TileElementType.WORMHOLE, TileElementAreaType.BOTTOM, wormholeBottom);
            _wormholeBottom = wormholeBottom;
        }
        if (wormholeTopLeft != _wormholeTopLeft)
        {
            tileEditor.UpdateTile(TileElementType.WORMHOLE, TileElementAreaType.TOP_LEFT, wormholeTopLeft);
            _wormholeTopLeft = wormholeTopLeft;
        }
        if (wormholeTopRight != _wormholeTopRight)
        {
            tileEditor.UpdateTile(TileElementType.WORMHOLE, TileElementAreaType.TOP_RIGHT, wormholeTopRight);
            _wormholeTopRight = wormholeTopRight;
        }
        if (wormholeTop != _wormholeTop)
        {
            tileEditor.UpdateTile(TileElementType.WORMHOLE, TileElementAreaType.TOP, wormholeTop);
            _wormholeTop = wormholeTop;
        }
        if (wormholeLeft != _wormholeLeft)
        {
            tileEditor.UpdateTile(TileElementType.WORMHOLE, TileElementAreaType.LEFT, wormholeLeft);
            _wormholeLeft = wormholeLeft;
        }
        if (wormholeRight != _wormholeRight)
        {
            tileEditor.UpdateTile(TileElementType.WORMHOLE, TileElementAreaType.RIGHT, wormholeRight);
            _wormholeRight = wormholeRight;
        }
        // The sun has only a CENTER area.
        if (sunCenter != _sunCenter)
        {
            tileEditor.UpdateTile(TileElementType.SUN, TileElementAreaType.CENTER, sunCenter);
            _sunCenter = sunCenter;
        }
        if (crystalLeft != _crystalLeft)
        {
            tileEditor.UpdateTile(TileElementType.CRYSTAL, TileElementAreaType.LEFT, crystalLeft);
            _crystalLeft = crystalLeft;
        }
        if (crystalRight != _crystalRight)
        {
            tileEditor.UpdateTile(TileElementType.CRYSTAL, TileElementAreaType.RIGHT, crystalRight);
            _crystalRight = crystalRight;
        }
        if (crystalTop != _crystalTop)
        {
            tileEditor.UpdateTile(TileElementType.CRYSTAL, TileElementAreaType.TOP, crystalTop);
            _crystalTop = crystalTop;
        }
        if (crystalCenter != _crystalCenter)
        {
            tileEditor.UpdateTile(TileElementType.CRYSTAL, TileElementAreaType.CENTER, crystalCenter);
            _crystalCenter = crystalCenter;
        }
    }

    /// <summary>
    /// Each check compares flag and twin, calls UpdateTile with the flag's new value, then stores
    /// it in the twin so the call is not repeated next frame. The twin is synced after the call, so
    /// if UpdateTile throws, the pair still differs and the call is retried on the next Update.
    /// </summary>
    void CheckNebulas()
    {
        if (nebulaCenter != _nebulaCenter)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA, TileElementAreaType.CENTER, nebulaCenter);
            _nebulaCenter = nebulaCenter;
        }
        if (nebulaLeft != _nebulaLeft)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA, TileElementAreaType.LEFT, nebulaLeft);
            _nebulaLeft = nebulaLeft;
        }
        if (nebulaRight != _nebulaRight)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA, TileElementAreaType.RIGHT, nebulaRight);
            _nebulaRight = nebulaRight;
        }
        if (nebulaTop != _nebulaTop)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA, TileElementAreaType.TOP, nebulaTop);
            _nebulaTop = nebulaTop;
        }
    }

    /// <summary>
    /// Each of the six detail flags becomes its own call, so turning on two details in one frame
    /// gives two calls in this order: corners first, then big sides.
    /// </summary>
    void CheckNebulasDetails()
    {
        if (nebulaCornerTopLeft != _nebulaCornerTopLeft)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA_DETAILS, TileElementAreaType.TOP_LEFT, nebulaCornerTopLeft);
            _nebulaCornerTopLeft = nebulaCornerTopLeft;
        }
        if (nebulaCornerTopRight != _nebulaCornerTopRight)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA_DETAILS, TileElementAreaType.TOP_RIGHT, nebulaCornerTopRight);
            _nebulaCornerTopRight = nebulaCornerTopRight;
        }
        if (nebulaCornerBottom != _nebulaCornerBottom)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA_DETAILS, TileElementAreaType.BOTTOM, nebulaCornerBottom);
            _nebulaCornerBottom = nebulaCornerBottom;
        }
        if (nebulaSideBigTop != _nebulaSideBigTop)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA_DETAILS, TileElementAreaType.TOP, nebulaSideBigTop);
            _nebulaSideBigTop = nebulaSideBigTop;
        }
        if (nebulaSideBigLeft != _nebulaSideBigLeft)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA_DETAILS, TileElementAreaType.LEFT, nebulaSideBigLeft);
            _nebulaSideBigLeft = nebulaSideBigLeft;
        }
        if (nebulaSideBigRight != _nebulaSideBigRight)
        {
            tileEditor.UpdateTile(TileElementType.NEBULA_DETAILS, TileElementAreaType.RIGHT, nebulaSideBigRight);
            _nebulaSideBigRight = nebulaSideBigRight;
        }
    }



    /// <summary>
    /// Gases cover LEFT, RIGHT and TOP only.
    /// </summary>
    void CheckGases()
    {
        if (gasLeft != _gasLeft)
        {
            tileEditor.UpdateTile(TileElementType.GAS, TileElementAreaType.LEFT, gasLeft);
            _gasLeft = gasLeft;
        }
        if (gasRight != _gasRight)
        {
            tileEditor.UpdateTile(TileElementType.GAS, TileElementAreaType.RIGHT, gasRight);
            _gasRight = gasRight;
        }
        if (gasTop != _gasTop)
        {
            tileEditor.UpdateTile(TileElementType.GAS, TileElementAreaType.TOP, gasTop);
            _gasTop = gasTop;
        }
    }

    /// <summary>
    /// Plain connections use TOP_RIGHT, TOP_LEFT and BOTTOM, none of the three areas that the
    /// planetary connections in the next check use.
    /// </summary>
    void CheckConnections()
    {
        if (connectionTopRight != _connectionTopRight)
        {
            tileEditor.UpdateTile(TileElementType.CONNECTION, TileElementAreaType.TOP_RIGHT, connectionTopRight);
            _connectionTopRight = connectionTopRight;
        }
        if (connectionTopLeft != _connectionTopLeft)
        {
            tileEditor.UpdateTile(TileElementType.CONNECTION, TileElementAreaType.TOP_LEFT, connectionTopLeft);
            _connectionTopLeft = connectionTopLeft;
        }
        if (connectionBottom != _connectionBottom)
        {
            tileEditor.UpdateTile(TileElementType.CONNECTION, TileElementAreaType.BOTTOM, connectionBottom);
            _connectionBottom = connectionBottom;
        }
    }

    /// <summary>
    /// Planetary connections use LEFT, RIGHT and TOP under the type CONNECTION_PLANET.
    /// </summary>
    void CheckPlanetConnections()
    {
        if (planetConnectionLeft != _planetConnectionLeft)
        {
            tileEditor.UpdateTile(TileElementType.CONNECTION_PLANET, TileElementAreaType.LEFT, planetConnectionLeft);
            _planetConnectionLeft = planetConnectionLeft;
        }
        if (planetConnectionRight != _planetConnectionRight)
        {
            tileEditor.UpdateTile(TileElementType.CONNECTION_PLANET, TileElementAreaType.RIGHT, planetConnectionRight);
            _planetConnectionRight = planetConnectionRight;
        }
        if (planetConnectionTop != _planetConnectionTop)
        {
            tileEditor.UpdateTile(TileElementType.CONNECTION_PLANET, TileElementAreaType.TOP, planetConnectionTop);
            _planetConnectionTop = planetConnectionTop;
        }
    }

    /// <summary>
    /// The central planet and the mini planets go out under different types, PLANET and
    /// PLANET_MINI.
    /// </summary>
    void CheckPlanets()
    {
        if (planetCenter != _planetCenter)
        {
            tileEditor.UpdateTile(TileElementType.PLANET, TileElementAreaType.CENTER, planetCenter);
            _planetCenter = planetCenter;
        }
        if (miniPlanetLeft != _miniPlanetLeft)
        {
            tileEditor.UpdateTile(TileElementType.PLANET_MINI, TileElementAreaType.LEFT, miniPlanetLeft);
            _miniPlanetLeft = miniPlanetLeft;
        }
        if (miniPlanetRight != _miniPlanetRight)
        {
            tileEditor.UpdateTile(TileElementType.PLANET_MINI, TileElementAreaType.RIGHT, miniPlanetRight);
            _miniPlanetRight = miniPlanetRight;
        }
        if (miniPlanetTop != _miniPlanetTop)
        {
            tileEditor.UpdateTile(TileElementType.PLANET_MINI, TileElementAreaType.TOP, miniPlanetTop);
            _miniPlanetTop = miniPlanetTop;
        }
    }

    /// <summary>
    /// Each area is an independent flag, so a tile can request the same structure in several areas
    /// within one frame, each as a separate call.
    /// </summary>
    void CheckExmitters()
    {
        if (exmitterCenter != _exmitterCenter)
        {
            tileEditor.UpdateTile(TileElementType.EXMITTER, TileElementAreaType.CENTER, exmitterCenter);
            _exmitterCenter = exmitterCenter;
        }
        if (exmitterTopLeft != _exmitterTopLeft)
        {
            tileEditor.UpdateTile(TileElementType.EXMITTER, TileElementAreaType.TOP_LEFT, exmitterTopLeft);
            _exmitterTopLeft = exmitterTopLeft;
        }
        if (exmitterTopRight != _exmitterTopRight)
        {
            tileEditor.UpdateTile(TileElementType.EXMITTER, TileElementAreaType.TOP_RIGHT, exmitterTopRight);
            _exmitterTopRight = exmitterTopRight;
        }
        // Bottom is checked after the two top corners here, not in field order; this only changes
        // the order of calls within a frame.
        if (exmitterBottom != _exmitterBottom)
        {
            tileEditor.UpdateTile(TileElementType.EXMITTER, TileElementAreaType.BOTTOM, exmitterBottom);
            _exmitterBottom = exmitterBottom;
        }
        if (exmitterTop != _exmitterTop)
        {
            tileEditor.UpdateTile(TileElementType.EXMITTER, TileElementAreaType.TOP, exmitterTop);
            _exmitterTop = exmitterTop;
        }
        if (exmitterLeft != _exmitterLeft)
        {
            tileEditor.UpdateTile(TileElementType.EXMITTER, TileElementAreaType.LEFT, exmitterLeft);
            _exmitterLeft = exmitterLeft;
        }
        if (exmitterRight != _exmitterRight)
        {
            tileEditor.UpdateTile(TileElementType.EXMITTER, TileElementAreaType.RIGHT, exmitterRight);
            _exmitterRight = exmitterRight;
        }
    }

    /// <summary>
    /// Same seven-area pattern as the exmitters, sent as TRADE_OUTPOST.
    /// </summary>
    void CheckTradeOutposts()
    {
        if (tradeOutpostCenter != _tradeOutpostCenter)
        {
            tileEditor.UpdateTile(TileElementType.TRADE_OUTPOST, TileElementAreaType.CENTER, tradeOutpostCenter);
            _tradeOutpostCenter = tradeOutpostCenter;
        }
        if (tradeOutpostTopLeft != _tradeOutpostTopLeft)
        {
            tileEditor.UpdateTile(TileElementType.TRADE_OUTPOST, TileElementAreaType.TOP_LEFT, tradeOutpostTopLeft);
            _tradeOutpostTopLeft = tradeOutpostTopLeft;
        }
        if (tradeOutpostTopRight != _tradeOutpostTopRight)
        {
            tileEditor.UpdateTile(TileElementType.TRADE_OUTPOST, TileElementAreaType.TOP_RIGHT, tradeOutpostTopRight);
            _tradeOutpostTopRight = tradeOutpostTopRight;
        }
        if (tradeOutpostBottom != _tradeOutpostBottom)
        {
            tileEditor.UpdateTile(TileElementType.TRADE_OUTPOST, TileElementAreaType.BOTTOM, tradeOutpostBottom);
            _tradeOutpostBottom = tradeOutpostBottom;
        }
        if (tradeOutpostTop != _tradeOutpostTop)
        {
            tileEditor.UpdateTile(TileElementType.TRADE_OUTPOST, TileElementAreaType.TOP, tradeOutpostTop);
            _tradeOutpostTop = tradeOutpostTop;
        }
        if (tradeOutpostLeft != _tradeOutpostLeft)
        {
            tileEditor.UpdateTile(TileElementType.TRADE_OUTPOST, TileElementAreaType.LEFT, tradeOutpostLeft);
            _tradeOutpostLeft = tradeOutpostLeft;
        }
        if (tradeOutpostRight != _tradeOutpostRight)
        {
            tileEditor.UpdateTile(TileElementType.TRADE_OUTPOST, TileElementAreaType.RIGHT, tradeOutpostRight);
            _tradeOutpostRight = tradeOutpostRight;
        }
    }

    /// <summary>
    /// Same seven-area pattern, sent as TELEPORT.
    /// </summary>
    void CheckTeleports()
    {
        if (teleportCenter != _teleportCenter)
        {
            tileEditor.UpdateTile(TileElementType.TELEPORT, TileElementAreaType.CENTER, teleportCenter);
            _teleportCenter = teleportCenter;
        }
        if (teleportTopLeft != _teleportTopLeft)
        {
            tileEditor.UpdateTile(TileElementType.TELEPORT, TileElementAreaType.TOP_LEFT, teleportTopLeft);
            _teleportTopLeft = teleportTopLeft;
        }
        if (teleportTopRight != _teleportTopRight)
        {
            tileEditor.UpdateTile(TileElementType.TELEPORT, TileElementAreaType.TOP_RIGHT, teleportTopRight);
            _teleportTopRight = teleportTopRight;
        }
        if (teleportBottom != _teleportBottom)
        {
            tileEditor.UpdateTile(TileElementType.TELEPORT, TileElementAreaType.BOTTOM, teleportBottom);
            _teleportBottom = teleportBottom;
        }
        if (teleportTop != _teleportTop)
        {
            tileEditor.UpdateTile(TileElementType.TELEPORT, TileElementAreaType.TOP, teleportTop);
            _teleportTop = teleportTop;
        }
        if (teleportLeft != _teleportLeft)
        {
            tileEditor.UpdateTile(TileElementType.TELEPORT, TileElementAreaType.LEFT, teleportLeft);
            _teleportLeft = teleportLeft;
        }
        if (teleportRight != _teleportRight)
        {
            tileEditor.UpdateTile(TileElementType.TELEPORT, TileElementAreaType.RIGHT, teleportRight);
            _teleportRight = teleportRight;
        }
    }

    /// <summary>
    /// Same seven-area pattern, sent as EXTRACTOR; this is the last check before the DLC ones.
    /// </summary>
    void CheckExtractors()
    {
        if (extractorCenter != _extractorCenter)
        {
            tileEditor.UpdateTile(TileElementType.EXTRACTOR, TileElementAreaType.CENTER, extractorCenter);
            _extractorCenter = extractorCenter;
        }
        if (extractorTopLeft != _extractorTopLeft)
        {
            tileEditor.UpdateTile(TileElementType.EXTRACTOR, TileElementAreaType.TOP_LEFT, extractorTopLeft);
            _extractorTopLeft = extractorTopLeft;
        }
        if (extractorTopRight != _extractorTopRight)
        {
            tileEditor.UpdateTile(TileElementType.EXTRACTOR, TileElementAreaType.TOP_RIGHT, extractorTopRight);
            _extractorTopRight = extractorTopRight;
        }
        if (extractorBottom != _extractorBottom)
        {
            tileEditor.UpdateTile(TileElementType.EXTRACTOR, TileElementAreaType.BOTTOM, extractorBottom);
            _extractorBottom = extractorBottom;
        }
        if (extractorTop != _extractorTop)
        {
            tileEditor.UpdateTile(TileElementType.EXTRACTOR, TileElementAreaType.TOP, extractorTop);
            _extractorTop = extractorTop;
        }
        if (extractorLeft != _extractorLeft)
        {
            tileEditor.UpdateTile(TileElementType.EXTRACTOR, TileElementAreaType.LEFT, extractorLeft);
            _extractorLeft = extractorLeft;
        }
        if (extractorRight != _extractorRight)
        {
            tileEditor.UpdateTile(TileElementType.EXTRACTOR, TileElementAreaType.RIGHT, extractorRight);
            _extractorRight = extractorRight;
        }
    }
}
