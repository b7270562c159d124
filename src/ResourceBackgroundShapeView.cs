/*
 * Shows or hides a player's emissary backdrop. The background and foreground sprites come from
 * AddonManager arrays indexed by PlayerId. The foreground takes the player color, and the
 * background a darker copy: 0.7 of it in the normal look and 0.5 in the active look. An optional
 * highlight follows the normal look.
 */
using GameBoard.Logic.Areas;
using UnityEngine;

public class ResourceBackgroundShapeView : MonoBehaviour
{
	public SpriteRenderer background;
	public SpriteRenderer foreground;
	public SpriteRenderer highlight;
	public Animation myAnimation;

	private int currentShapeId;

	public void ShowBackgroundForPlayer(Player player)
	{
		currentShapeId = player.PlayerNumber;
		background.sprite = Singleton<AddonManager>.Instance.emissaryBackground[player.PlayerId];
		foreground.sprite = Singleton<AddonManager>.Instance.emissaryForeground[player.PlayerId];
		background.enabled = true;
		foreground.enabled = true;

		background.color = ChangeColorBrightness(player.Color, 0.7f);
		foreground.color = player.Color;

		// The highlight is optional. The active variant leaves it as it is; Hide turns it off.
		if (highlight)
		{
			highlight.enabled = true;
			highlight.color = player.Color;
		}
	}

	public void ShowActiveBacgroundForPlayer(Player player)
	{
		currentShapeId = player.PlayerNumber;
		background.sprite = Singleton<AddonManager>.Instance.emissaryBackground[player.PlayerId];
		foreground.sprite = Singleton<AddonManager>.Instance.emissaryForeground[player.PlayerId];
		background.enabled = true;
		foreground.enabled = true;

		// Halving gives a darker background than the 0.7 of the normal look. For example, red 0.8
		// becomes 0.4 here and 0.56 there.
		background.color = ChangeColorBrightness(player.Color, 0.5f);
		foreground.color = player.Color;
	}

	public void Hide()
	{
		background.enabled = false;
		foreground.enabled = false;
		if (highlight)
		{
			highlight.enabled = false;
		}
	}

	public static Color ChangeColorBrightness(Color color, float correctionFactor)
	{
		var red = color.r;
		var green = color.g;
		var blue = color.b;

		// Any channel above 1 marks a 0–255 color, and all three channels are then divided by 255.
		// The result has alpha 1, so the input's transparency is dropped.
		if (red > 1 || green > 1 || blue > 1)
		{
			red = red / 255;
			green = green / 255;
			blue = blue / 255;
		}
		red = red * correctionFactor;
		green = green * correctionFactor;
		blue = blue * correctionFactor;

		return new Color(red, green, blue);
	}
}
