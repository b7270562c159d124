/*
 * Shows up to four fixed color buttons for one player, hiding any color already taken. It posts
 * the chosen color with the player id over MessageKit and then closes itself. Buttons are rebound
 * on every Show and all hidden again on disable.
 */
using System.Collections.Generic;
using Prime31.MessageKit;

using UnityEngine;
using UnityEngine.UI;


public class ColorPicker : MonoBehaviour 
{
	public List<Button> myButtons;

	public void Show(int playerId, Color[] colorsToExclude = null)
	{
        var colors = new List<Color>(4){new Color(0.9058824f,0.2f,0.2f), Color.green, new Color(0.8666667f, 0.8666667f, 0),new Color(0, 0.5803922f, 1 )};

		if (colorsToExclude != null)
		{
			foreach (var color in colorsToExclude)
			{
				// Contains compares by Color equality, so only a color exactly equal to one of the
				// four is dropped.
				if (colors.Contains(color))
				{
					colors.Remove(color);
				}
			}
		}

		for (int i = 0; i <colors.Count; i++)
		{
            BindButton(myButtons[i], playerId, colors[i]);
			myButtons[i].gameObject.SetActive(true);
			myButtons[i].transform.GetChild(0).gameObject.GetComponent<Image>().color = colors[i];
		}

		gameObject.SetActive(true);
	}

	private void BindButton(Button b, int playerID, Color c)
	{
        b.onClick = new Button.ButtonClickedEvent();
        b.onClick.AddListener(() => { OnColorSelected(playerID, c); });
	}

    public void OnColorSelected(int playerID, Color c)
    {
		MessageKit<int, Color>.post(MessageTypes.OnColorSelected, playerID, c);
		gameObject.SetActive(false);
    }

	void OnDisable()
	{
        foreach (var item in myButtons)
        {
            item.gameObject.SetActive(false);
        }
	}
}
