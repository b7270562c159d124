/*
 * Shows one player's row on the final score board. StartCountingScore finds the player and sets
 * the avatar. It then starts a coroutine that fills four score texts one frame apart, sums them
 * into FinalScore and sets IsCountingFinished, which the board polls before it creates the next
 * row. The three Switch methods toggle detail panels for closed areas, controlled areas and
 * minerals. Each one first closes every panel on all sibling rows, then fills its own panel,
 * either from item prefabs or from a fixed text grid.
 */
using System;
using GameBoard.Logic.Areas;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LogicArea = GameBoard.Logic.Areas;

public class FinalScorePlayerItemView : MonoBehaviour
{
	private int _areasScore;
	private CanvasGroup _canvasGroup;
	private int _infrastructureScore;
	private int _mineralsScore;
	private int _researchScore;
	public RectTransform AreasSummaryContents;
	public RectTransform ControlledAreasSummaryContents;

	public RectTransform MineralsSummaryContents;


	public RectTransform AreasSummaryItem;
	public RectTransform ControlledPlanetarySummaryItem;
	public RectTransform ControlledNebulaSummaryItem;

	private bool _areasSummaryVisible;
	private bool _controlledAreasSummaryVisible;
	private bool _mineralsSummaryVisible;

	public Text AreasText;
	public Text CurrentScoreText;
	public Text EmissariesText;
	public Text FinalScoreText;
	public Image imgAvatar;
	public Text MineralsScoreText;
	public Player Player;
	public Text PlayerNameText;

	/// <summary>
	/// This is false while the coroutine runs and true once the final score and the name are shown.
	/// FinalScoreView waits on it.
	/// </summary>
	public bool IsCountingFinished { get; protected set; }
	/// <summary>
	/// FinalScore only holds this player's sum after IsCountingFinished turns true.
	/// </summary>
	public int FinalScore { get; protected set; }

	private void Start()
	{
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	public void StartCountingScore(int playerId)
	{
        IsCountingFinished = false;

        // List.Find returns null when no player has this id. CountingScore then reads Player
        // without a check.
        Player = Singleton<GameWorkflow>.Instance.Players.Find(i => i.PlayerId == playerId);

        ActiveRaceImage();
		// The coroutine spreads the scores over several frames, so the caller must poll
		// IsCountingFinished rather than read FinalScore right away.
		StartCoroutine("CountingScore");
	}

	// ReSharper disable once InconsistentNaming
	private void ActiveRaceImage()
	{
		try
		{
			AddonItem avatar;
			// When a challenge is running, the avatar id comes from the challenge's player list.
			// Otherwise it comes from the local configuration. Both lists are indexed by PlayerId
			// - 1, so PlayerId 2 reads index 1.
			if (GOTNetworkManager.ChallangeManager != null &&
				GOTNetworkManager.ChallangeManager.CurrentChallange != null)
			{
				avatar =
					Singleton<AddonManager>.Instance.Items.Find(
						it =>
							it.Id ==
							GOTNetworkManager.ChallangeManager.CurrentChallange.Players[
								Player.PlayerId - 1].AvatarId);
			}
			else
			{
				avatar = Singleton<AddonManager>.Instance.Items.Find(it => it.Id == GameWorkflow.Configuration.Players[Player.PlayerId - 1].AvatarId);
            }

			   // If no item matches, or the index is out of range, the exception is caught below
			   // and the image keeps its current sprite.
			   imgAvatar.sprite = avatar.IconSprite;

		}
		catch
		{
		}
	}

	private System.Collections.IEnumerator CountingScore()
	{
        // The text fields do not match the scores by name. CurrentScoreText shows the areas score,
        // AreasText the infrastructure score, EmissariesText the research score and
        // MineralsScoreText the minerals score.
        _areasScore = Player.AreasScore;
		               CurrentScoreText.text = _areasScore.ToString();
		yield return new WaitForEndOfFrame();


		_infrastructureScore = Player.InfrastructureScore;
		               AreasText.text = _infrastructureScore.ToString();
		yield return new WaitForEndOfFrame();


		_researchScore = Player.ResearchScore;
		               EmissariesText.text = _researchScore.ToString();
		yield return new WaitForEndOfFrame();


		_mineralsScore = Player.MineralsScore;
		               MineralsScoreText.text = _mineralsScore.ToString();
		yield return new WaitForEndOfFrame();


		// This is the sum of the four cached scores, so each of them must be set above first.
		FinalScore = CountingFinalScore();
		               FinalScoreText.text = FinalScore.ToString();

		// The name is chosen in this order: the network username, then a translated AI label with
		// the AI's name, then the account display name for a local player in a network game, and
		// otherwise a translated label with the player id.
		if (Player.IsNetworkPlayer)
			PlayerNameText.text = Player.PlayerNetwork.Username;
		else if (Player.IsAi)
			PlayerNameText.text = Translate.GetTranslate("AIPLAYER") + ": " + Player.Ai.GetDisplayName();
		else if (GOTNetworkManager.IsNetworkGameActive)
			PlayerNameText.text = GOTNetworkManager.PlayerAccount.Remote.TitleInfo.DisplayName;
		else
			PlayerNameText.text = Translate.GetTranslate("PLAYER") + ": " + Player.PlayerId;


		// This is set last, so the board only moves on once the name is shown too.
		IsCountingFinished = true;
	}

	private int CountingFinalScore()
	{
		// For example, 10 area, 6 infrastructure, 4 research and 8 minerals points give 28.
		return _areasScore + _infrastructureScore + _researchScore + _mineralsScore;
	}

	public void SwitchAreasSummary()
	{
		// The panel opens unless it is the one shown now, whichever panel was opened last.
		var show = !AreasSummaryContents.parent.parent.gameObject.activeSelf;
		// This walks every row under the same parent, this one included, and assumes each child
		// carries this component.
		for (var i = 0; i < transform.parent.childCount; i++)
		{
			var itemView = transform.parent.GetChild(i).GetComponent<FinalScorePlayerItemView>();
			itemView.CloseMineralsInfo();
			itemView.CloseControlledAreasSummary();
			itemView.CloseAreasSummary();
		}

		_areasSummaryVisible = show;
		if (_areasSummaryVisible)
		{
			ShowAreas();
		}
	}

	public void ShowAreas()
	{
	    // The panel that is shown is the grandparent of the contents rect. The Close methods hide
	    // the same object.
	    AreasSummaryContents.parent.parent.gameObject.SetActive(true);

	    // Closed areas are split into three types. An area of any other type gets no row.
	    var outerSpaceAreas = Player.ClosedAreas.Where(x => x.AreaType == AreaType.OuterSpace).ToList();
        var nebulaSpaceAreas = Player.ClosedAreas.Where(x => x.AreaType == AreaType.Nebula).ToList();
        var planetaryAreas = Player.ClosedAreas.Where(x => x.AreaType == AreaType.Planetary).ToList();

	    // Each row takes 60 units of height, with a floor of 193. Two rows give 120, which is
	    // raised to 193, and five rows give 300.
	    AreasSummaryContents.sizeDelta = new Vector2(225, (outerSpaceAreas.Count+nebulaSpaceAreas.Count+planetaryAreas.Count) * 60);

        if (AreasSummaryContents.sizeDelta.y < 193)
		    AreasSummaryContents.sizeDelta = new Vector2(225, 193);


	    // Numbering starts again at 1 for each area type, for example space 1, space 2, then
	    // nebula 1. Prefab child 1 holds the label, child 2 the tile count and child 3 the score.
	    var i = 1;
        foreach (var outerArea in outerSpaceAreas)
		{
		    // Rows are appended to whatever the contents hold. SwitchAreasSummary clears them
		    // first through CloseAreasSummary.
		    var item = Instantiate(AreasSummaryItem.gameObject).GetComponent<RectTransform>();
		    item.SetParent(AreasSummaryContents, false);

		    item.GetChild(1).GetComponent<Text>().text = Translate.GetTranslate("SPACE_AREA") + " " + i;
		    item.GetChild(2).GetComponent<Text>().text = outerArea.Tiles.Count.ToString();
		    item.GetChild(3).GetComponent<Text>().text = outerArea.ScoreValue.ToString();
		    i++;

		}

	    i = 1;

        foreach (var nebulaArea in nebulaSpaceAreas)
        {
            var item = Instantiate(AreasSummaryItem.gameObject).GetComponent<RectTransform>();
            item.SetParent(AreasSummaryContents, false);

            item.GetChild(1).GetComponent<Text>().text = Translate.GetTranslate("NEBULA_AREA") + " " + i;
            item.GetChild(2).GetComponent<Text>().text = nebulaArea.Tiles.Count.ToString();
            item.GetChild(3).GetComponent<Text>().text = nebulaArea.ScoreValue.ToString();
            i++;

        }
        i = 1;
        foreach (var planetaryArea in planetaryAreas)
	    {
	        var item = Instantiate(AreasSummaryItem.gameObject).GetComponent<RectTransform>();
	        item.SetParent(AreasSummaryContents, false);

	        item.GetChild(1).GetComponent<Text>().text = Translate.GetTranslate("PLANETARY_AREA") + " " + i;
	        item.GetChild(2).GetComponent<Text>().text = planetaryArea.Tiles.Count.ToString();
	        item.GetChild(3).GetComponent<Text>().text = planetaryArea.ScoreValue.ToString();
	        i++;

	    }
	}

	public void CloseAreasSummary()
	{
		// Destroy only takes effect at the end of the frame. The child count therefore does not
		// shrink during the loop, and every index stays valid.
		for (var i = 0; i < AreasSummaryContents.childCount; i++)
			Destroy(AreasSummaryContents.GetChild(i).gameObject);
		AreasSummaryContents.parent.parent.gameObject.SetActive(false);
	}

	public void CloseControlledAreasSummary()
	{
		for (var i = 0; i < ControlledAreasSummaryContents.childCount; i++)
			Destroy(ControlledAreasSummaryContents.GetChild(i).gameObject);
		ControlledAreasSummaryContents.parent.parent.gameObject.SetActive(false);
	}

	public void SwitchControlledAreasSummary()
	{
		var show = !ControlledAreasSummaryContents.parent.parent.gameObject.activeSelf;
		for (var i = 0; i < transform.parent.childCount; i++)
		{
			var itemView = transform.parent.GetChild(i).GetComponent<FinalScorePlayerItemView>();
			itemView.CloseMineralsInfo();
			itemView.CloseControlledAreasSummary();
			itemView.CloseAreasSummary();
		}


		_controlledAreasSummaryVisible = show;
		if (_controlledAreasSummaryVisible)
		{
			ShowControlledAreas();
		}
	}

	public void ShowControlledAreas()
	{
		// Controlled areas are counted over the whole board by PlayerControlledId, not from the
		// player's ClosedAreas.
		var count = GameBoard.Logic.Board
			.ClosedArea.PlanetaryAreas.Where(p => p.PlayerControlledId == Player.PlayerId)
			.Count();
		count += GameBoard.Logic.Board
			.ClosedArea.NebulaAreas.Where(p => p.PlayerControlledId == Player.PlayerId)
			.Count();

		// Each controlled area takes 140 units of height, with a floor of 193. One area gives 140,
		// which is raised to 193, and three areas give 420.
		ControlledAreasSummaryContents.sizeDelta = new Vector2(225, count * 140);
		if (ControlledAreasSummaryContents.sizeDelta.y < 193)
			ControlledAreasSummaryContents.sizeDelta = new Vector2(225, 193);

		ControlledAreasSummaryContents.parent.parent.gameObject.SetActive(true);

		var i = 1;
		foreach (var planetaryArea in GameBoard.Logic.Board
			.ClosedArea.PlanetaryAreas.Where(p => p.PlayerControlledId == Player.PlayerId))
		{
			var item = Instantiate(ControlledPlanetarySummaryItem.gameObject).GetComponent<RectTransform>();
			item.SetParent(ControlledAreasSummaryContents, false);

			// The number is appended to the label copied from the prefab.
			item.GetChild(0).GetComponent<Text>().text += i.ToString();
			item.GetChild(1).GetComponent<Text>().text = planetaryArea.PlanetsCount.ToString();
			item.GetChild(2).GetComponent<Text>().text = planetaryArea.EmissaryInAreaCount.ToString();
			// For example, 3 planets and 2 emissaries show 5.
			item.GetChild(3).GetComponent<Text>().text =
				(planetaryArea.PlanetsCount + planetaryArea.EmissaryInAreaCount).ToString();
			item.GetChild(4).GetComponent<Text>().text =
				planetaryArea.ResearchStationInAreaCount.ToString();
			item.GetChild(5).GetComponent<Text>().text =
				planetaryArea.SpaceStationInAreaCount.ToString();
			// A space station takes precedence over a research station for the base value. An area
			// with neither shows 0.
			item.GetChild(6).GetComponent<Text>().text = planetaryArea.SpaceStationInAreaCount > 0
				? Assets.Scripts.GameMechanics.SpaceStationOnPlanetBaseValue.ToString()
				: (planetaryArea.ResearchStationInAreaCount > 0)
					? Assets.Scripts.GameMechanics.ResearchStationOnPlanetBaseValue.ToString()
					: "0";
			item.GetChild(7).GetComponent<Text>().text = planetaryArea.InfrastructureScoreValue.ToString();
			i++;
		}

		i = 1;
		foreach (var nebula in GameBoard.Logic.Board
			.ClosedArea.NebulaAreas.Where(p => p.PlayerControlledId == Player.PlayerId))
		{
			var item = Instantiate(ControlledNebulaSummaryItem.gameObject).GetComponent<RectTransform>();
			item.SetParent(ControlledAreasSummaryContents, false);

			item.GetChild(0).GetComponent<Text>().text += i.ToString();
			item.GetChild(1).GetComponent<Text>().text = nebula.Extractors.ToString();
			item.GetChild(2).GetComponent<Text>().text =
				nebula.ResearchStationInAreaCount.ToString();
			item.GetChild(3).GetComponent<Text>().text =
				nebula.SpaceStationInAreaCount.ToString();
			// The nebula's value is computed here from its counts. With 2 extractors and 1
			// research station it is 2 × ExtractorBaseValue + ResearchStationOnNebulaBaseValue.
			item.GetChild(4).GetComponent<Text>().text = ((nebula.Extractors) *
														  Assets.Scripts.GameMechanics.ExtractorBaseValue +
														  nebula.ResearchStationInAreaCount *
														  Assets.Scripts.GameMechanics.ResearchStationOnNebulaBaseValue +
														  nebula.SpaceStationInAreaCount *
														  Assets.Scripts.GameMechanics.SpaceStationOnNebulaBaseValue).ToString();
			item.GetChild(5).GetComponent<Text>().text = nebula.Tiles.Count.ToString();
			item.GetChild(6).GetComponent<Text>().text = nebula.InfrastructureScoreValue.ToString();
			i++;
		}
	}

	/// <summary>
	/// The minerals grid is a fixed set of texts that are overwritten on each show, so this only
	/// hides it.
	/// </summary>
	public void CloseMineralsInfo()
	{
		MineralsSummaryContents.parent.parent.gameObject.SetActive(false);
	}

	public void SwitchMineralsInfo()
	{
		var show = !MineralsSummaryContents.parent.parent.gameObject.activeSelf;
		for (var i = 0; i < transform.parent.childCount; i++)
		{
			var itemView = transform.parent.GetChild(i).GetComponent<FinalScorePlayerItemView>();
			itemView.CloseMineralsInfo();
			itemView.CloseControlledAreasSummary();
			itemView.CloseAreasSummary();
		}

		_mineralsSummaryVisible = show;
		if (_mineralsSummaryVisible)
		{
			ShowMineralsInfo();
		}
	}

	public void ShowMineralsInfo()
	{
		MineralsSummaryContents.parent.parent.gameObject.SetActive(true);


		// There are five color buckets, indexed by (int)m.Color from 0 to 4. A mineral whose color
		// falls outside that range is not counted.
		var values = new int[5];
		var bigValues = new int[5];

		for (var i = 0; i < values.Length; i++)
		{
			values[i] =
				Player.Minerals.FindAll(m => !m.IsBig && (int)m.Color == i).Count;
			bigValues[i] =
				Player.Minerals.FindAll(m => m.IsBig && (int)m.Color == i).Count;
		}

		var grid = MineralsSummaryContents.GetChild(0);
		var summaryTotal = 0;

		// Grid children 0–4 show the small counts per color, children 5–9 the big counts, and
		// children 10–14 the values.
		for (var i = 0; i < values.Length; i++)
		{
			grid.GetChild(i).gameObject.GetComponent<Text>().text = values[i].ToString();
			grid.GetChild(i + 5).gameObject.GetComponent<Text>().text = bigValues[i].ToString();
			// The value per color is (MineralBaseValue + big count) × small count. With 2 big and
			// 3 small minerals of one color this is (MineralBaseValue + 2) × 3, so a color with no
			// small minerals scores 0.
			grid.GetChild(i + 10).gameObject.GetComponent<Text>().text =
				((Assets.Scripts.GameMechanics.MineralBaseValue + bigValues[i]) * values[i]).ToString();

			summaryTotal += (Assets.Scripts.GameMechanics.MineralBaseValue + bigValues[i]) * values[i];
		}

		// Child 1 of the contents shows the sum over all five colors.
		MineralsSummaryContents.GetChild(1).gameObject.GetComponent<Text>().text =
			summaryTotal.ToString();
	}
}
