/*
 * Shows mineral markers on a grid cell by turning pooled objects on and off in three slot lists:
 * top, right and left. Each list is chosen from the nebula flags of the cell's current tile side.
 * Show and AddOne turn on one hidden marker, RemoveOne turns off one visible marker, and HideAll
 * clears all three lists. No counter is kept: every method, HowManyIsShowed included, reads each
 * marker's activeSelf.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MineralPreviewView : MonoBehaviour
{
    public List<GameObject> TopMinerals;
    public List<GameObject> RightMinerals;
    public List<GameObject> LeftMinerals;
    public GridCellView GridCellView;

    public void Show()
    {
        var currentTileSide = GridCellView.GridCellLogic.CurrentTileSide;

        // The flags are checked in the order top, right, left, and only the first true one gets a
        // marker. If no flag is set, nothing is shown.
        if (currentTileSide.TopNebula)
        {
            Show(TopMinerals);
        }
        else if (currentTileSide.RightNebula)
        {
            Show(RightMinerals);
        }
        else if (currentTileSide.LeftNebula)
        {
            Show(LeftMinerals);
        }
    }

    private void Show(List<GameObject> slotList)
    {
        // Only the first inactive marker in list order is turned on, because break stops the loop
        // after one. A list with every marker already visible is left unchanged.
        foreach (var mineral in System.Linq.Enumerable.Where(slotList, t => t.activeSelf == false))
        {
            mineral.SetActive(true);
            break;
        }
    }

    public void RemoveOne()
    {
        List<GameObject> gameObjects;

        // A marker is removed from the first list that has any visible one, checking top, then
        // right, then left.
        if (TopMinerals.Count(mineral => mineral.activeSelf) > 0)
        {
            gameObjects = TopMinerals;
        }
        else if (RightMinerals.Count(mineral => mineral.activeSelf) > 0)
        {
            gameObjects = RightMinerals;
        }
        else
        {
            gameObjects = LeftMinerals;
        }

        var firstOrDefault = gameObjects.Find(i => i.activeSelf);
        firstOrDefault.SetActive(false);
    }

    public void AddOne()
    {
        var currentTileSide = GridCellView.GridCellLogic.CurrentTileSide;

        if (currentTileSide.TopNebula)
        {
            if (TopMinerals.Count(mineral => mineral.activeSelf) < 4)
            {
                // A top marker is added only when 2 or 3 are already visible. For example, with 1
                // visible, control falls through to the right check and then to the left list.
                if (TopMinerals.Count(mineral => mineral.activeSelf) > 1)
                {
                    var firstOrDefault = TopMinerals.Find(i => i.activeSelf == false);
                    firstOrDefault.SetActive(true);
                    return;
                }
            }
        }

        if (currentTileSide.RightNebula)
        {
            if (RightMinerals.Count(mineral => mineral.activeSelf) < 4)
            {
                if (RightMinerals.Count(mineral => mineral.activeSelf) > 1)
                {
                    var firstOrDefault = RightMinerals.Find(i => i.activeSelf == false);
                    firstOrDefault.SetActive(true);
                    return;
                }
            }
        }

        // The left list takes the marker in every case not returned above, whatever the tile
        // side's flags are.
        var left = LeftMinerals.Find(i => i.activeSelf == false);
        left.SetActive(true);
    }

    public int HowManyIsShowed()
    {
        var count = TopMinerals.Count(mineral => mineral.activeSelf);

        count += RightMinerals.Count(mineral => mineral.activeSelf);
        count += LeftMinerals.Count(mineral => mineral.activeSelf);

        return count;
    }

    public void HideAll()
    {
        foreach (var gameObject in TopMinerals)
        {
            gameObject.SetActive(false);
        }

        foreach (var gameObject in RightMinerals)
        {
            gameObject.SetActive(false);
        }

        foreach (var gameObject in LeftMinerals)
        {
            gameObject.SetActive(false);
        }
    }
}
