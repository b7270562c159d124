/*
 * Shows a confirmation panel next to a tapped resource slot and restores the slot previews when
 * the panel closes. Show narrows the previews to the tapped slot, both on every tile where the
 * current player can upgrade an emissary and on the slot's own tile. It then places the panel at
 * the slot's screen position. Hide reruns the preview that matches the slot's action type and
 * starts a 0.2-second coroutine during which Show does nothing. OnConfirmClick closes the panel
 * and passes the tap on to the slot's OnClick.
 */
using System.Collections;
using Assets.Scripts.Workflow.Actions;
using GameBoard.Logic;
using System.Linq;
using UI.ModalWindows.CloseArea;
using UnityEngine;

public class ResourcePlacementConfirmationView : Singleton<ResourcePlacementConfirmationView>
{
	public RectTransform Canvas;
	private RectTransform _rectTransform;

	public GameObject Container;

	private ResourceSlotView resourceSlot;

	private bool disableEmissarySlotTap;

	protected override void Start()
	{
		disableEmissarySlotTap = false;
		_rectTransform = GetComponent<RectTransform>();
		Transform.GetChild(0).gameObject.SetActive(false);
	}

	public void Show(ResourceSlotView resourceSlot)
	{
		// Show calls are ignored while the block started by Hide is running.
		if (disableEmissarySlotTap)
		{
			return;
		}

		Container.SetActive(true);
		this.resourceSlot = resourceSlot;

		var positions = Board
		                   .GetPossibleTilesToUpgradeEmissary(UpgradeLevel.All, GameWorkflow.Instance.CurrentPlayerTurn.PlayerId)
		                   .Select(i => i.Cell.SlotPosition)
		                   .ToList();

		var gridCellViews = positions
			 .Select(position => BoardView.Instance.CellsLocation[position])
			 .ToList();

		foreach (var gridCellView in gridCellViews)
		{
			gridCellView.PreviewResources.HideAllSlostBut(resourceSlot);
		}

		// This looks up the ResourcePreviewView two levels above the slot in the hierarchy. Hide
		// and OnConfirmClick use the same lookup.
		resourceSlot.transform.parent.parent.GetComponent<ResourcePreviewView>().HideAllSlostBut(resourceSlot);

		UpdatePosition(this.resourceSlot.transform.position);
	}

	private IEnumerator DisableEmissaryTap()
	{
		disableEmissarySlotTap = true;

		yield return new WaitForSeconds(0.2f);

		disableEmissarySlotTap = false;
	}

	private void UpdatePosition(Vector3 worldPosition)
	{
		// The slot's world position is converted to screen coordinates with the main camera, and
		// the panel is moved there.
		Vector2 pos = Camera.main.WorldToScreenPoint(worldPosition);
		transform.position = pos;
	}

	public void UpdatePositionAfterDrag()
	{
		// The panel is repositioned only while it is shown, so a drag with the panel closed leaves
		// it where it is.
		if (IsActive())
		{
			UpdatePosition(resourceSlot.transform.position);
		}
	}

	public void Hide()
	{
		// If no slot has been shown yet, only the panel is hidden, and the tap block still starts.
		if (resourceSlot != null )
		{
			switch (resourceSlot._slotActionType)
			{
				case ResourceSlotActionType.NewEmissary:
					resourceSlot.transform.parent.parent.GetComponent<ResourcePreviewView>().PreviewSlotsEmissaryOnTile();
					break;

				case ResourceSlotActionType.Return:
					{
						BoardView.Instance.PreviewEmissarToReturnOnTiles(CloseAreaFightView.Instance._currentArea);
						resourceSlot.transform.parent.parent.GetComponent<ResourcePreviewView>().PreviewSlotsEmissaryToReturnOnTile();
					}
					break;
				case ResourceSlotActionType.Teleport:
					resourceSlot.transform.parent.parent.GetComponent<ResourcePreviewView>().PreviewSlotsEmissaryForTeleport();
					break;
				case ResourceSlotActionType.Upgrade:
					resourceSlot.transform.parent.parent.GetComponent<ResourcePreviewView>().PreviewEmissaryToUpgrade();

					var positions = Board
			       .GetPossibleTilesToUpgradeEmissary(UpgradeLevel.All, GameWorkflow.Instance.CurrentPlayerTurn.PlayerId)
			       .Select(i => i.Cell.SlotPosition)
			       .ToList();

		var gridCellViews = positions
			 .Select(position => BoardView.Instance.CellsLocation[position])
			 .ToList();

					foreach (var gridCellView in gridCellViews)
					{
						gridCellView.PreviewResourcesToUpgrade();
					}
					break;
			}
		}

		Container.SetActive(false);
		StartCoroutine(DisableEmissaryTap());
	}

	public void OnConfirmClick()
	{
		// For Return actions, each upgradable tile and the slot's own tile are switched back to
		// the return preview before the slot handles the tap.
		if (resourceSlot._slotActionType == ResourceSlotActionType.Return)
		{
			var positions = Board
			   .GetPossibleTilesToUpgradeEmissary(UpgradeLevel.All, GameWorkflow.Instance.CurrentPlayerTurn.PlayerId)
			   .Select(i => i.Cell.SlotPosition)
			   .ToList();

			var gridCellViews = positions
				 .Select(position => BoardView.Instance.CellsLocation[position])
				 .ToList();

			foreach (var gridCellView in gridCellViews)
			{
				gridCellView.PreviewResources.PreviewSlotsEmissaryToReturnOnTile();
			}

			resourceSlot.transform.parent.parent.GetComponent<ResourcePreviewView>().PreviewSlotsEmissaryToReturnOnTile();
		}

		Container.SetActive(false);
		resourceSlot.OnClick();
	}

	public bool IsActive()
	{
		return Container.activeSelf;
	}
}
