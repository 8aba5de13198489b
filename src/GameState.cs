/*
 * Numbered stages of the game flow, from loading through play to a loss or a win.
 */
using UnityEngine;

[System.Serializable]
public enum GameState : int
{
	Loading = 0,
	Menu = 1,
	LevelLoading = 2,
	LevelActive = 3,
	LevelComplete = 4,
	GameOver = 5,
	GameWon = 6,
}
