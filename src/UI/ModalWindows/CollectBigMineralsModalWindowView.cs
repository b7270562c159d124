/*
 * Lets a player pick a fixed number of minerals to collect from a modal window. Show fills one
 * grid with a colored button per mineral and then waits each frame until selection is done.
 * Clicking a button moves it to the other grid and rebinds it to the opposite action. Continue
 * collects the chosen minerals, sets the flag that ends Show's wait, and hides the window, which
 * destroys every button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameBoard.Logic.Areas;
using System.Collections.Generic;
using GameBoard.Logic;
using UI.ModalWindows;

namespace UI.ModalWindows
{
	public class CollectBigMineralsModalWindowView : ModalWindowView
	{
		public GridLayoutGroup mineralsGrid;

		public GridLayoutGroup selectedGrid;

		int mineralsToSelectCount;

		Mineral[] mineralsObjectList;

		bool doneSelecting = false;

		public Text myText;

		public Image myImage;

		List<Mineral> SelectedMinerals;

		Dictionary<int, Button> buttonsDictionary;

		public RectTransform buttonPrefab;

		public static CollectBigMineralsModalWindowView instance;

		protected override void Awake(){
			base.Awake ();
			instance = this;
		}

		public IEnumerator Show(Mineral[] minerals, int amountToSelect, int playerID){
			ContainerGameObject.SetActive (true);

			AddonItem avatar;

			// playerID is 1-based, so player 1 reads Players[0] from the current challenge if one
			// exists, otherwise from the game configuration.
			if( GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null ){
				avatar = Singleton<AddonManager>.Instance.Items.Find(it=>it.Id==GOTNetworkManager.ChallangeManager.CurrentChallange.Players[playerID-1].AvatarId);
			
			} else {
				avatar = Singleton<AddonManager>.Instance.Items.Find(it=>it.Id==GameWorkflow.Configuration.Players[playerID-1].AvatarId);

			}


			myImage.sprite = avatar.IconSprite;
			myText.text = "Select " + amountToSelect + " minerals to harvest:";
			doneSelecting = false;
			mineralsToSelectCount = amountToSelect;
			mineralsObjectList = minerals;
			SelectedMinerals = new List<Mineral> (amountToSelect);
			buttonsDictionary = new Dictionary<int, Button> ();
			int i = 0;
			foreach (Mineral mineral in minerals) {
				RectTransform t = Instantiate (buttonPrefab.gameObject).transform as RectTransform;
				t.SetParent (mineralsGrid.transform, false);
				BindButton (t.GetComponent<Button>(), i, mineral);
				// The key is the mineral's index in minerals, so SelectMineral and ReturnMineral
				// use one id for both the button and the mineral.
				buttonsDictionary.Add (i, t.GetComponent<Button>());
				i++;
			}
			// The coroutine ends only after Continue sets doneSelecting, so a caller yielding on
			// Show resumes once the choice is made.
			while (!doneSelecting) {
				yield return new WaitForEndOfFrame ();
			}
		}

		public void SelectMineral(int id){
			// Once the quota is reached, further clicks are ignored.
			if (SelectedMinerals.Count < mineralsToSelectCount) {
				SelectedMinerals.Add (mineralsObjectList[id]);
				// Replacing the event clears the old listener, so the button only returns and no
				// longer also selects.
				buttonsDictionary [id].onClick=new Button.ButtonClickedEvent();
				BindButton (buttonsDictionary [id], id, mineralsObjectList[id], true);
				buttonsDictionary [id].transform.SetParent (selectedGrid.transform, false);
			}
		}

		public void ReturnMineral (int id) {
			SelectedMinerals.Remove (mineralsObjectList[id]);
			buttonsDictionary[id].onClick=new Button.ButtonClickedEvent();
			BindButton (buttonsDictionary [id], id, mineralsObjectList[id]);
			buttonsDictionary [id].transform.SetParent (mineralsGrid.transform, false);
		}

		public void Continue(){
			// If fewer minerals are offered than asked, e.g. 2 of 3, selecting both empties
			// mineralsGrid and Continue accepts the 2.
			if (SelectedMinerals.Count == mineralsToSelectCount||mineralsGrid.transform.childCount==0) {
				foreach (Mineral mineral in SelectedMinerals) {
					mineral.Collect ();
					// The mineral is credited to the player controlling the nebula area whose
					// InternalId matches AreaInteralId, the one the window was shown for.
					GameWorkflow.GetPlayerById (Board.ClosedArea.NebulaAreas.Find (i => i.InternalId == mineral.AreaInteralId).PlayerControlledId).CollectMineral (mineral);
				}
				doneSelecting = true;
				Hide ();
			}
		}

		void BindButton (Button b, int id, Mineral m, bool asReturn = false) {
			if (asReturn) {
				b.onClick.AddListener (() => ReturnMineral (id));
			} else {
				b.onClick.AddListener (() => SelectMineral (id));
			}
			// Both grids show the same mineral color, whichever action is bound.
			b.targetGraphic.color=MineralColorToColor(m.Color);
		}

		Color MineralColorToColor(MineralColor c){
			switch(c){
			case MineralColor.Blue:
				return Color.blue;
			case MineralColor.Green:
				return Color.green;
			case MineralColor.Red:
				return Color.red;
			case MineralColor.White: 
				return Color.white;
			case MineralColor.Yiellow: 
				return Color.yellow;
			// Unmatched colors show as white.
			default: return Color.white;
			}
		}

		public override void Hide ()
		{
			base.Hide ();
			for (int i = 0; i < mineralsGrid.transform.childCount; i++) {
				// Destruction is deferred, so childCount stays the same during the loop and every
				// child is reached.
				Destroy (mineralsGrid.transform.GetChild (i).gameObject, 0.1f);
			}
			for (int i = 0; i < selectedGrid.transform.childCount; i++) {
				Destroy (selectedGrid.transform.GetChild (i).gameObject, 0.1f);
			}

		}
	}
}
