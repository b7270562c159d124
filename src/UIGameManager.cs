/*
 * Adds no members to UIManager and takes all of its behaviour from it.
 */
using UnityEngine;
using Assets.Scripts.UI._Managers.UIManagers;

public class UIGameManager : UIManager
{
}
