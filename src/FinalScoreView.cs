/*
 * Builds the final score board. On the game-over message, or when O is pressed, it shows the
 * window and runs StartCounting. That coroutine clears old rows, creates one row per player and
 * waits for each row to finish counting before it creates the next. It then orders the rows by
 * FinalScore and highlights the first. _isRunning keeps a second count from starting while one is
 * in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FinalScoreView : MonoBehaviour
{
	public Transform PrefabItemTransform;
	public Transform GridTransform;

	public GameObject WindowContainerTransform;
	public VerticalLayoutGroup Grid;

	public GameObject restartBtn;

	private FinalScorePlayerItemView _currentPlayerCounting;
	private List<FinalScorePlayerItemView> _finalScorePlayersItemList;

	private bool _isRunning;

    private bool gameEnded = false;


    // Use this for initialization
    private void Start()
	{
		MessageKit.addObserver(MessageTypes.OnGameOver, InstanceOnOnGameOver);
		CleanScoreBoard();
	}

	private void OnDestroy()
	{
		MessageKit.removeObserver(MessageTypes.OnGameOver, InstanceOnOnGameOver);
	}

	// Update is called once per frame
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.O))
		{
			ForceLaunchGameOver();
		}
	}

	private void ForceLaunchGameOver()
	{
		InstanceOnOnGameOver();
	}

	private void InstanceOnOnGameOver()
	{
		WindowContainerTransform.gameObject.SetActive(true);
        gameEnded = true;
        restartBtn.SetActive(true);

        // A game-over message that arrives during a count leaves the current count running.
        if (!_isRunning) StartCoroutine("StartCounting");
    }

	public void CountScore()
	{
		if (!_isRunning)
		{
			Close();
			// Close clears the rows and hides child 0, so it is shown again here before counting
			// restarts.
			transform.GetChild(0).gameObject.SetActive(true);
			StartCoroutine("StartCounting");
		}
	}

	public void Close()
	{
		CleanScoreBoard();

		transform.GetChild(0).gameObject.SetActive(false);

		// Only after game over does closing return the UI to the gameplay panel.
		if(gameEnded)
		Singleton<UIManager>.Instance._SwitchPanelTo(PanelType.GamePlay);
	}

	private void CleanScoreBoard()
	{
		if (_finalScorePlayersItemList != null)
		{
			// Every row is removed and destroyed before the list is replaced.
			while (_finalScorePlayersItemList.Count > 0)
			{
				var item = _finalScorePlayersItemList[0];
				_finalScorePlayersItemList.RemoveAt(0);
				Destroy(item.gameObject);
			}
		}

		_finalScorePlayersItemList = new List<FinalScorePlayerItemView>();
	}

	private IEnumerator StartCounting()
	{
		_isRunning = true;
		CleanScoreBoard();
		yield return new WaitForSeconds(0.01f);
		var countIndex = 0;
		// Players are taken by position, from 0 up to PlayerCount - 1, which must not exceed the
		// size of Players.
		while (countIndex < Singleton<GameWorkflow>.Instance.PlayerCount)
		{
			var newPlayerItem = Instantiate(PrefabItemTransform, Vector3.zero, Quaternion.identity) as RectTransform;
			_currentPlayerCounting = newPlayerItem.GetComponent<FinalScorePlayerItemView>();
			_finalScorePlayersItemList.Add(_currentPlayerCounting);
			_currentPlayerCounting.transform.SetParent(GridTransform);
			_currentPlayerCounting.transform.localScale = new Vector3(1, 1, 1);

			_currentPlayerCounting.StartCountingScore(Singleton<GameWorkflow>.Instance.Players[countIndex].PlayerId);

			countIndex++;
			// The loop waits frame by frame until this row has its final score.
			while (!_currentPlayerCounting.IsCountingFinished)
				yield return null;
		}

		// OrderByDescending is stable, so tied players keep their original order.
		var finalScore = _finalScorePlayersItemList.OrderByDescending(a => a.FinalScore).ToList();

		for (var i = 0; i < finalScore.Count; i++)
		{
			// Only the row ranked first is enlarged and tinted. On a tie, that is the earliest
			// player in order.
			if (i == 0)
				//paint first:
			{
				// CREATE SCALE EFFECT
				finalScore[i].transform.GetChild(0).localScale = Vector3.one * 1.1f;
				finalScore[i].transform.GetChild(0).GetChild(0).localScale += Vector3.up * .1f;
				finalScore[i].transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color =
					new Color(0.65f, 0.25f, 1f);
			}
			// The rows are moved into rank order one per frame. The layout group is turned off for
			// a frame and back on, so it lays the children out again.
			finalScore[i].transform.SetSiblingIndex(i);
			Grid.enabled = false;
			yield return new WaitForEndOfFrame();
			Grid.enabled = true;
		}

		_isRunning = false;
	}

	public void OnRestartClicked()
	{
		// This reloads the scene at build index 0.
		Application.LoadLevel(0);
	}

	private IEnumerator Restart()
	{
		yield return new WaitForSeconds(3f);
		Application.LoadLevel(0);
	}
}
