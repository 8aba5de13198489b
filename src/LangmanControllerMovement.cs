using UnityEngine;

// Running, falling and turning of the player; the defaults suit a player one unit tall at
// 60 frames a second.
[System.Serializable]
public class LangmanControllerMovement
{
	public float runSpeed = 4;
	public float hoverboardSpeed = 8;
	public float speedSmoothing = 10;
	public float hoverboardSpeedSmoothing = 3;
	public float rotationSmoothing = 10;
	public float jetpackRotationSmoothing = 5;

	public float gravity = 20; // the gravity in use: defaultGravity, or jetpackGravity with the jetpack
	public float defaultGravity = 20;
	public float jetpackGravity = 10;
	public float maxFallSpeed = 15;

	public float slideFactor = 1;

	// current state
	public Vector3 direction = Vector3.right;
	public float speed;
	public float verticalSpeed;
	public float hangTime;
	public bool isMoving;
	public float slideX;
	public CollisionFlags collisionFlags;
	public Vector3 velocity;
}
