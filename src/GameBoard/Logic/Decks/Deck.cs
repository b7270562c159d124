/*
 * Parses CSV text into the two-sided tiles of one deck and answers which of them are on the board.
 * After a header row, each pair of rows fills side A and side B of one Tile, and a column counts
 * as set when it equals "1". Tiles are then dropped by fixed key-prefix lists, by campaign mission
 * state and by the caller's exclude types. The query members filter Tiles by IsOnBoard, which
 * Tile.UseTile and Tile.ResetToDefault change.
 */
using System.Collections.Generic;
using System.Linq;
using Campaign.Logic;
using GameBoard.Logic.Decks.Tile;
using UnityEngine;

namespace GameBoard.Logic.Decks
{
	public class Deck
	{
		private readonly string _csvData;
		private readonly string _key;

		public Deck(TextAsset csvData, string key,List<ExcludeType> excludes)
		{
			_csvData = csvData.ToString();
			Tiles = new List<Tile.Tile>();
			_key = key;
			
			// Runs last because CreateDeck reads both _csvData and _key.
			CreateDeck(excludes);
		}

		public List<Tile.Tile> Tiles { get; protected set; }

		public int Count
		{
			get { return Tiles.Count; }
		}

		/// <summary>
		/// These members call FindAll, which builds a new list on every read.
		/// </summary>
		public int CurrentNotOnBoardCount
		{
			get { return Tiles.FindAll(i => i.IsOnBoard == false).Count; }
		}

		public int CurrentOnBoardCount
		{
			get { return Tiles.FindAll(i => i.IsOnBoard == true).Count; }
		}

		public List<Tile.Tile> CurrentNotOnBoardTiles
		{
			get { return Tiles.FindAll(i => i.IsOnBoard == false); }
		}

		public List<Tile.Tile> CurrentOnBoardTiles
		{
			get { return Tiles.FindAll(i => i.IsOnBoard == true); }
		}

		/// <summary>
		/// Returns the tiles whose IsOnBoard equals the argument, so false yields only the tiles
		/// off the board, not all of them.
		/// </summary>
		public List<Tile.Tile> GetTiles(bool onlyOnBoard)
		{
			return Tiles.FindAll(i => (i.IsOnBoard == onlyOnBoard));
		}

		private void CreateDeck(List<ExcludeType> excludes)
		{
			var lines = _csvData.Split('\n');
			// Starts at 1 to skip the header and stops before the last line; with the ++i below, i
			// moves two rows per pass.
			for (var i = 1; i < lines.Length-1; i++)
			{
				// Numbers tiles from 1: rows 1 and 2 give 1, and rows 3 and 4 give 2.
				var tile = new Tile.Tile {Index = (i + 1)/2};

				SetTileParameters(tile, GetLineData(i, lines), 0,_key);
				SetTileParameters(tile, GetLineData(i + 1, lines), 1,_key);
				++i;
				string[] exludeTiles = new[] { "GoT#47", "GoT#67","GoT#51","GoT#21","GoT#7" };
				string[] exludeTilesFromMission8 = new[] { "GoT#58", "GoT#31", "GoT#65","GoT#33" };

				// Tiles in this list stay only in a campaign game whose current mission index is
				// below 3.
				if (exludeTilesFromMission8.Any(x => x.Equals(tile.KeyPrefix)) && (CampaignManager.IsCampaignGame == false || CampaignManager.CurrentCampaign.CurrentMission.MissionIndex >= 3))
					continue;

				if (exludeTiles.Any(x => x.Equals(tile.KeyPrefix)))
					continue;

				// A null list turns this filter off.
				if (excludes != null && CheckExclude(tile,excludes) == false)
					continue;

				Tiles.Add(tile);
			}
		}

		/// <summary>
		/// Returns false as soon as either side has a feature matching any requested exclude type,
		/// which drops the tile; an empty list returns true.
		/// </summary>
		private static bool CheckExclude(Tile.Tile tile, List<ExcludeType> excludes)
		{
			foreach (var excludeType in excludes)
			{
				if (excludeType == ExcludeType.Exmiter)
                {
                    if (tile.Sides[0].Exmiter || tile.Sides[1].Exmiter)
                        return false;
                }

				if (excludeType == ExcludeType.Extractor)
				{
                    if (tile.Sides[0].TrianExtractor || tile.Sides[1].TrianExtractor)
                        return false;
                }

				if (excludeType == ExcludeType.TradeStation)
				{
                    if (tile.Sides[0].TradeOutpost || tile.Sides[1].TradeOutpost)
                        return false;
                }

				if (excludeType == ExcludeType.Teleport)
                {
                    if (tile.Sides[0].Teleport || tile.Sides[1].Teleport)
                        return false;
                }
            }

			return true;
		}

		private static void SetTileParameters(Tile.Tile tile, string[] data, int index,string key)
		{
			TileSide side = tile.Sides[index];

			// Key K with columns 12 and A gives K#12A, which Tile.KeyPrefix trims to K#12 for
			// comparison with the exclusion lists.
			side.Key = key + "#" + data[0] + data[1];

			side.FirstPlanet = data[4] == "1";
			side.SecoundPlanet = data[5] == "1";
			side.ThirdPlanet = data[6] == "1";

			side.FirstSecound = data[7] == "1";
			side.SecoundThird = data[8] == "1";
			side.ThirdFirst = data[9] == "1";

			side.NebulaCentral = data[10] == "1";
			side.Teleport = data[11] == "1";
			side.Exmiter = data[12] == "1";
			side.TradeOutpost = data[13] == "1";
			side.TrianExtractor = data[14] == "1";

			side.TopConnection = data[15] == "1";
			side.RightConnection = data[16] == "1";
			side.LeftConnection = data[17] == "1";

			side.TopGas = data[18] == "1";
			side.RightGas = data[19] == "1";
			side.LeftGas = data[20] == "1";

			side.TopNebula = data[21] == "1";
			side.RightNebula = data[22] == "1";
			side.LeftNebula = data[23] == "1";
			side.ConnectionLeftRight = data[24] == "1";
			side.ConnectionTopRight = data[25] == "1";
			side.ConnectionTopleft = data[26] == "1";
			side.Wormhole = data[27] == "1";
			side.Sun = data[28] == "1";
			// Only the first character is compared, so a trailing '\r' left by splitting CRLF text
			// on '\n' still reads as set.
			side.Crystal = data[29][0] == '1';

			if (side.TopConnection || side.RightConnection || side.LeftConnection)
				side.HaveConnectionPlanetary = true;

			if (side.TopNebula || side.RightNebula || side.LeftNebula)
				side.HaveConnectionNebula = true;

            if (side.TopGas || side.RightGas || side.LeftGas)
                side.HaveConnectionGas = true;

            // Checks top, then right, then left, and stops at the first edge that IsEmptySpace
            // reports as empty.
            side.HaveEmptySpace = side.IsEmptySpace(EdgeType.TOP);
			if (side.HaveEmptySpace == false)
				side.HaveEmptySpace = side.IsEmptySpace(EdgeType.RIGHT);

			if (side.HaveEmptySpace == false)
				side.HaveEmptySpace = side.IsEmptySpace(EdgeType.LEFT);
		}

		private static string[] GetLineData(int index, string[] lineData)
		{
			return lineData[index].Split(',');
		}
	}
}
