/*
 * Base for AI players: subclasses decide each turn's actions, and the shared helpers here read the
 * two tile stacks, score placements and pass a chosen PossibleMove to the subclass's
 * PutTileOnBoard, or to PutMoveInPreview. PlayTileFromStacks has to run before TryPlayingExmitter,
 * since it caches the first free tile of each stack that TryPlayingExmitter reads. Placements are
 * scored in two ways: by CalculateMaxEmitterDamage, which counts adjacent emissaries of non-AI
 * players, or by how many neighbouring cells already hold tiles.
 */
using System;
using System.Linq;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
public abstract class AiBehaviour
{
    /// <summary>
    /// Cached by PlayTileFromStacks from CheckTileOnStack; either one is null when its stack has no
    /// tile that is neither on the board nor in preview.
    /// </summary>
    protected Tile tileOnStack1;

    protected Tile tileOnStack2;

    /// <summary>
    /// Set by derived constructors and read by GetDisplayName.
    /// </summary>
    protected AiType Type;

    public Player Player { get; protected set; }

    public abstract void MakeActionOnBoard();

    public abstract string GetAvatarId();

    protected abstract void PutEmissaryOnTile(TileSide tileSide);

    protected abstract PossibleMove GetPossbibleMoveOnTile(Tile tile);

    protected abstract void PutTileOnBoard(PossibleMove possibleMove);

    protected AiBehaviour(Player player)
    {
        this.Player = player;
    }

    protected static void FollowResearch()
    {
        Board.FollowResearch(Assets.Scripts.GameMechanics.ResarchBaseValue, 0);
    }

    public virtual void PlayTileFromStacks()
    {
        // Only caches the two candidates; nothing is placed here.
        this.tileOnStack1 = this.CheckTileOnStack(1);
        this.tileOnStack2 = this.CheckTileOnStack(2);
    }

    protected bool TryPlayingExmitter()
    {
        int[] exmitterValues = new int[4];
        // A null or index-0 tile leaves its two slots at 0, so that stack can only be chosen if
        // the other stack's values are also 0.
        if (this.tileOnStack1 != null && this.tileOnStack1.Index != 0)
        {
            exmitterValues[0] = this.MaximumValueForPlayingAsExmitter(this.tileOnStack1.Sides[0]);
            exmitterValues[1] = this.MaximumValueForPlayingAsExmitter(this.tileOnStack1.Sides[1]);
        }

        if (this.tileOnStack2 != null && this.tileOnStack2.Index != 0)
        {
            exmitterValues[2] = this.MaximumValueForPlayingAsExmitter(this.tileOnStack2.Sides[0]);
            exmitterValues[3] = this.MaximumValueForPlayingAsExmitter(this.tileOnStack2.Sides[1]);
        }

        // Slots 0-1 hold the first stack's sides and slots 2-3 the second's. When every slot is 0,
        // nothing is drawn and the method returns false.
        if (exmitterValues.Any(x => x > 0))
        {
            var maxValue = exmitterValues.Max();
            Tile tile;
            // Ties favour the first stack, for example {0,2,2,1}: the maximum is 2, slot 1 matches
            // it, so the tile is drawn from the first stack.
            if (exmitterValues[0] == maxValue || exmitterValues[1] == maxValue)
            {
                tile = Board.Stack.GetNextFromFirstStack(true);
            }
            else
            {
                tile = Board.Stack.GetNextFromSecoundStack(true);
            }

            PossibleMove move = null;

            // The drawn tile is scored again side by side, and on equal values Side A wins.
            if (this.MaximumValueForPlayingAsExmitter(tile.GetSide(TileSideType.Side_A))
                    >= this.MaximumValueForPlayingAsExmitter(tile.GetSide(TileSideType.Side_B)))
            {
                move = this.GetBestExmitterMove(tile.GetSide(TileSideType.Side_A));
            }
            else
            {
                move = this.GetBestExmitterMove(tile.GetSide(TileSideType.Side_B));
            }

            this.PutTileOnBoard(move);
            return true;
        }

        return false;
    }

    protected PossibleMove GetBestExmitterMove(TileSide tileSide)
    {
        var moves = Board.GetPossibleCellsToPut(tileSide);
        if (moves.Count == 0)
        {
            return null;
        }

        // A move replaces the current best only when it does strictly more damage, so ties keep
        // the earliest move, and when every move scores 0 the first move is returned.
        var bestMove = moves[0];
        int maxDmg = 0;
        foreach (var move in moves)
        {
            var dmg = CalculateMaxEmitterDamage(move);
            if (dmg > maxDmg)
            {
                maxDmg = dmg;
                bestMove = move;
            }
        }

        return bestMove;
    }

    protected int MaximumValueForPlayingAsExmitter(TileSide side)
    {
        int maxDmg = 0;
        // A side that is not an emitter is worth 0, and so is an emitter side with no legal cell.
        if (!side.Exmiter)
        {
            return maxDmg;
        }

        var moves = Board.GetPossibleCellsToPut(side);
        foreach (var move in moves)
        {
            var dmg = CalculateMaxEmitterDamage(move);
            if (maxDmg < dmg)
            {
                maxDmg = dmg;
            }
        }

        return maxDmg;
    }

    protected static int CalculateMaxEmitterDamage(PossibleMove move)
    {
        // Counts the occupied left, top and right neighbours whose emissary belongs to a non-AI
        // player, giving 0 to 3. For example, with a human emissary on the left, an AI emissary on
        // top and an empty right cell, the result is 1.
        int maxDmg = 0;
        // left neighboor
        if (move.Cell.LeftNeighbor.IsInUse)
        {
            Emissary emissary = move.Cell.LeftNeighbor.CurrentTileSide.EmissarySlot.Emissary;
            if (emissary != null && !emissary.Player.IsAi)
            {
                maxDmg++;
            }
        }

        // Top neighboor
        if (move.Cell.TopNeighbor.IsInUse)
        {
            Emissary emissary = move.Cell.TopNeighbor.CurrentTileSide.EmissarySlot.Emissary;
            if (emissary != null && !emissary.Player.IsAi)
            {
                maxDmg++;
            }
        }

        //  Right neighboor
        if (move.Cell.RightNeighbor.IsInUse)
        {
            Emissary emissary = move.Cell.RightNeighbor.CurrentTileSide.EmissarySlot.Emissary;
            if (emissary != null && !emissary.Player.IsAi)
            {
                maxDmg++;
            }
        }

        return maxDmg;
    }

    /// <summary>
    /// How many of a cell's three neighbours hold a tile.
    /// </summary>
    protected static int UsedNeighbours(GridCell cell)
    {
        // A null neighbour counts as empty.
        return new[] { cell.LeftNeighbor, cell.TopNeighbor, cell.RightNeighbor }.Count(n => n != null && n.IsInUse);
    }

    /// <summary>
    /// Every legal placement of either side of a tile.
    /// </summary>
    protected static System.Collections.Generic.IEnumerable<PossibleMove> MovesOfBothSides(Tile tile)
    {
        return Board.GetPossibleCellsToPut(tile.GetSide(TileSideType.Side_A))
            .Concat(Board.GetPossibleCellsToPut(tile.GetSide(TileSideType.Side_B)));
    }

    /// <summary>
    /// The move of either side that touches the most placed tiles, or with fewest the fewest; null
    /// when neither side fits.
    /// </summary>
    protected static PossibleMove MoveByNeighbours(Tile tile, bool fewest)
    {
        var moves = MovesOfBothSides(tile);
        // Ordering is stable, so on equal counts Side A moves come before Side B moves, each in
        // the order GetPossibleCellsToPut returns them.
        return (fewest ? moves.OrderBy(m => UsedNeighbours(m.Cell)) : moves.OrderByDescending(m => UsedNeighbours(m.Cell))).FirstOrDefault();
    }

    /// <summary>
    /// Puts a move's tile in preview turned to its top position of that index, or as it lies when
    /// the move has none.
    /// </summary>
    protected static void PutMoveInPreview(PossibleMove possibleMove, int topIndex)
    {
        // When the move has top positions, topIndex must be a valid index into TopPositions.
        if (possibleMove.TopPositions.Count == 0)
        {
            Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile);
            return;
        }

        Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile, possibleMove.TopPositions[topIndex]);
    }

    /// <summary>
    /// Puts an emissary on the tile just placed when the rules and the player's pieces allow it.
    /// </summary>
    protected bool TryPutEmissaryOnLatestTile()
    {
        var tileSide = Board.LatestTileInPreview.CurrentSideOnBoard;
        // The checks short-circuit left to right, and the trade-outpost check reads the side of
        // the latest tile in preview.
        if (!Board.IsLatestTilePossibleForEmissary() || tileSide.TradeOutpost || Player.GetAvailableEmissary <= 0)
        {
            return false;
        }

        PutEmissaryOnTile(tileSide);
        return true;
    }

    protected Tile CheckTileOnStack(int stackNo)
    {
        var tiles = new System.Collections.Generic.List<Tile>();

        switch (stackNo)
        {
            case 1:
                tiles = Board.Stack.First;
                break;
            case 2:
                tiles = Board.Stack.Secound;
                break;
        }

        // Returns the first tile in stack order that is neither on the board nor in preview. Any
        // stackNo other than 1 or 2 searches an empty list and returns null.
        return tiles.Find(i => !i.IsOnBoard && !i.IsInPreview);
    }


    public string GetDisplayName()
    {
        return GetDisplayName(this.Type);
    }

    public static string GetDisplayName(AiType aiType)
    {
        switch (aiType)
        {
            case AiType.Easy:
                return "1";
            case AiType.ExmitterOverUserSimple:
                return "K’Harguar";
            case AiType.Medium:
                return "Quuylto";
            case AiType.AlwaysCloseScoringArea:
                return "Sslyx";
            case AiType.CloseOrExmitter:
                return "K’H8999999+++++*arguar";
            default:
                return string.Empty;
        }
    }
}
