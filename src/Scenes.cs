/*
 * Holds the scene names Menu and Game as public static strings.
 */
using UnityEngine;

public class Scenes : MonoBehaviour
{
    public static string MENU = "Menu";
    public static string GAME = "Game";

}
