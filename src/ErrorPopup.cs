/*
 * Shows an error message in the popup container, then loads build scene index 0 through
 * Application.LoadLevel.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ErrorPopup : Singleton<ErrorPopup>
{
    public void Show(string errorMessage)
    {
        myContainer.SetActive(true);

        myText.text = errorMessage;

        Application.LoadLevel(0);
    }

    public GameObject myContainer;
    public Text myText;
}
