/*
 * Tracks tile elements in a two-level lookup, by element type and then by area. SetInUse shows or
 * hides all direct children at once. AddNewTileElement fills the lookup, and UpdateTile then
 * switches one element on or off by its type and area.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TileEditor : MonoBehaviour
{
    private bool isInUse;

    public Dictionary<TileElementType, Dictionary<TileElementAreaType, TileElement>> TileElementsByType;

    void Start()
    {

    }

    public void SetInUse(bool inUse)
    {
        isInUse = inUse;

        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(isInUse);
        }
    }

    public void AddNewTileElement(TileElement tileElement)
    {
        // Created on the first add, so calling UpdateTile before any add meets a null lookup.
        if (TileElementsByType == null)
        {
            TileElementsByType = new Dictionary<TileElementType, Dictionary<TileElementAreaType, TileElement>>();
        }

        if (TileElementsByType.ContainsKey(tileElement.Type))
        {
            var dic = TileElementsByType[tileElement.Type];

            // Dictionary.Add throws if this type already has an element for the same area, so each
            // type-area pair holds one element.
            dic.Add(tileElement.Area, tileElement);
        }
        else
        {
            TileElementsByType.Add(tileElement.Type, new Dictionary<TileElementAreaType, TileElement>());

            var dic = TileElementsByType[tileElement.Type];

            dic.Add(tileElement.Area, tileElement);
        }
    }

    /// <summary>
    /// This will update the TileElement component of the specific TileElementType and TileElementAreaType with the active boolean value
    /// </summary>
    public void UpdateTile(TileElementType elementType, TileElementAreaType areaType, bool active)
    {
        // Both keys must already be present; the indexers throw KeyNotFoundException otherwise.
        var dic = TileElementsByType[elementType];

        dic[areaType].SetActive(active);
    }
}
