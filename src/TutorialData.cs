/*
 * One tutorial objective: its type and whether the player has completed it.
 */
using System;

[Serializable]
public class TutorialData
{
    public TutorialItemType Type;

    public bool IsCompleted;

    public TutorialData()
    { }

    public TutorialData(TutorialItemType type)
    {
        Type = type;
    }
}
