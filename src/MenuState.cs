/*
 * Numbered screens that the main menu can show.
 */
using UnityEngine;

[System.Serializable]
public enum MenuState : int
{
	MainMenu = 0,
	Credits = 1,
	Settings = 2,
};
