/*
 * Shows the game version in this object's Text while debug information is on and hides it while
 * off, driven only by two MessageKit messages subscribed in Start and dropped in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using Prime31.MessageKit;

public class GameVersionView : MonoBehaviour
{
    private const int DebugInformationOnMessage = MessageTypes.OnDebugInformationOn;
    private const int DebugInformationOffMessage = MessageTypes.OnDebugInformationOff;

    private Text _text;

    private void Start()
    {
        _text = GetComponent<Text>();
        MessageKit.addObserver(DebugInformationOnMessage, OnDebugInformationOn);
        MessageKit.addObserver(DebugInformationOffMessage, OnDebugInformationOff);
    }


    private void OnDisable()
    {
        MessageKit.removeObserver(DebugInformationOnMessage, OnDebugInformationOn);
        MessageKit.removeObserver(DebugInformationOffMessage, OnDebugInformationOff);
    }

    void OnDebugInformationOn()
    {
        // The text is rebuilt on every on-message, so it follows the currently configured version.
        _text.text = "Game Version " + Singleton<GameConfiguration>.Instance.GameVersionNumber;
        _text.enabled = true;
    }

    void OnDebugInformationOff()
    {
        _text.enabled = false;
    }
}
