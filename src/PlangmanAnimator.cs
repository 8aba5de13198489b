using UnityEngine;

// Shows the player's frame from an 8x8 sprite sheet: the column is the pose, the row the outfit.
public class PlangmanAnimator
{
	// columns
	private const int standing = 0;
	private const int firstRunFrame = 1; // run frames are columns 1-4
	private const int rising = 5;
	private const int falling = 6;
	private const int thrustingColumn = 7;

	// rows
	private const int julietRow = 0;
	private const int hoverboardRow = 1;
	private const int jetpackRow = 2;
	private const int secondToLastLevelRow = 3;
	private const int plainRow = 4;

	private const float runFramesPerSecond = 10;

	private Transform sprite;
	private int runFrame; // 0-3
	private float runFrameTime;
	private bool stepDue;

	public PlangmanAnimator(Transform sprite)
	{
		this.sprite = sprite;
	}

	public virtual void AnimateCharacter(bool moving, bool grounded, bool jumping, float verticalSpeed, bool hasJetpack, bool thrusting, bool hasJuliet, bool hasHoverboard, bool secondToLastLevel)
	{
		bool airborne = !grounded || jumping;
		bool running = !thrusting && !airborne && moving && !hasHoverboard;

		// the run cycle starts over each time the player starts running
		if (!running)
		{
			runFrame = 0;
			runFrameTime = 0;
		}

		int column;
		if (thrusting)
			column = thrustingColumn;
		else if (airborne)
			column = verticalSpeed > 0 ? rising : falling;
		else if (running)
			column = firstRunFrame + AdvanceRunCycle();
		else
			column = standing;

		int row;
		if (hasJuliet)
			row = julietRow;
		else if (hasHoverboard)
			row = hoverboardRow;
		else if (hasJetpack)
			row = jetpackRow;
		else if (secondToLastLevel)
			row = secondToLastLevelRow;
		else
			row = plainRow;

		sprite.renderer.material.mainTextureOffset = new Vector2(column / 8f, 1 - (row + 1) / 8f);
	}

	// true once each time the run cycle enters a foot-down frame
	public virtual bool ShouldPlayStepSound()
	{
		bool result = stepDue;
		stepDue = false;
		return result;
	}

	private int AdvanceRunCycle()
	{
		runFrameTime += Time.deltaTime;
		float frameLength = 1f / runFramesPerSecond;
		while (runFrameTime >= frameLength)
		{
			runFrameTime -= frameLength;
			runFrame = (runFrame + 1) % 4;
			if (runFrame == 1 || runFrame == 3)
				stepDue = true;
		}
		return runFrame;
	}
}
