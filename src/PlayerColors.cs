using UnityEngine;

/// <summary>
/// The colours of the four seats: yellow is player 1, blue 2, red 3, green 4.
/// </summary>
public static class PlayerColors
{
    public static readonly Color YellowColor = new Color(1, 1, 0);
    public static readonly Color BlueColor = new Color(0, 0, 1);
    public static readonly Color RedColor = new Color(1, 0, 0);
    public static readonly Color GreenColor = new Color(0, 1, 0);
}
