/*
 * Adds no members to UIManager, so all of its behaviour is inherited.
 */
using UnityEngine;

public class UIMenuManager : UIManager
{
}
