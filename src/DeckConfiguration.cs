/*
 * Serializable pair of a key and a TextAsset that Unity can show in the inspector.
 */
using UnityEngine;


[System.Serializable]
public class DeckConfiguration
{
    public string Key;
    public TextAsset CvsFile;

}
