using UnityEngine;

// Jumping of the player; with the defaults a tap clears a block one unit higher and holding the
// button clears two.
[System.Serializable]
public class LangmanControllerJumping
{
	public bool enabled = true;
	public float height = 1.3f;
	public float extraHeight = 1; // climbed without gravity while the button is held
	public float jumpSpeed = 4; // air control
	public float speedSmoothing = 3;
	public float repeatTime = 0.05f;
	public float timeout = 0.15f; // a press this long before landing still jumps
	public float groundingTimeout = 0.1f; // a jump this long after leaving the ground still counts

	// current state
	public bool jumping;
	public bool reachedApex;
	public bool touchedCeiling;
	public bool buttonReleased;
	public float lastButtonTime = -10;
	public float lastTime = -1;
	public float lastStartHeight;
	public float lastGroundedTime = -10;
}
