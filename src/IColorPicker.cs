/*
 * Declares a contract with one method, SetColor, taking a UnityEngine Color.
 */
using UnityEngine;

public interface IColorPicker
{
    void SetColor(Color color);
}
