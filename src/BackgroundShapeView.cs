/*
 * Paints a sprite and its contour child for one player. The active look fills the base with the
 * player color at half brightness, and the passive look fills it black. Both looks paint the
 * contour in the full player color.
 */
using UnityEngine;

public class BackgroundShapeView : MonoBehaviour
{
	public GameObject contour;

	public void ShowActive(Color playerColor)
	{
		SetBaseColor(ChangeColorBrightness(playerColor, .5f));
		SetContourColor(playerColor);
	}

	public void ShowPassive(Color playerColor)
	{
		SetBaseColor(Color.black);
		SetContourColor(playerColor);
	}

	public void SetBaseColor(Color newColor)
	{
		GetComponent<SpriteRenderer>().color = newColor;
	}

	public void SetContourColor(Color newColor)
	{
		contour.GetComponent<SpriteRenderer>().color = newColor;
	}

	public static Color ChangeColorBrightness(Color color, float correctionFactor)
	{
		var red = color.r;
		var green = color.g;
		var blue = color.b;

		// Any channel above 1 is taken to mean the color is on a 0–255 scale, and all three
		// channels are then divided by 255. The three-argument Color constructor below sets alpha
		// to 1.
		if (red > 1 || green > 1 || blue > 1)
		{
			red = red / 255;
			green = green / 255;
			blue = blue / 255;
		}

		print("#" + color);

		red = red * correctionFactor;
		green = green * correctionFactor;
		blue = blue * correctionFactor;

		var newColor = new Color(red, green, blue);
		print(newColor);

		return newColor;
	}
}
