// One test per job of DESIGN.md's list (the number in each comment), played from the start.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own game through Start or GoTo, then checks the screen text that Play
/// returns, the tagged scene objects, the console output and the controller's fields.
/// </summary>
public class JobTests : GameTest
{
	/// <summary>
	/// The instruction block the HUD shows on a fresh level; several tests compare it whole, so a
	/// change in any key's wording must be made here as well.
	/// </summary>
	const string Basic = "Move = Arrows or WASD\nJump = Up or X\nSelect = Space\nMain Menu = M";

	// 1, 2, 4
	[Fact]
	public void MainMenu_Credits_Exit()
	{
		Start();
		// Play with no lines feeds no input and only returns the current screen.
		var menu = Play();
		Assert.Equal(GameState.Menu, cc.GetGameState());
		Assert.Contains("--------\nNew Game = N\n\nSettings = S\nCredits = c", menu);
		var credits = Play("c");
		Assert.Contains("Story, art, audio, design", credits);
		Assert.DoesNotContain("New Game", credits);
		Assert.Contains("New Game = N\n\nSettings", Play("m"));
		// A game that has been started and then left with M adds Resume Game to the menu.
		Play("n", "100", "m");
		Assert.Contains("New Game = N\nResume Game = R\n\nSettings", Play());
		// X on the menu asks to quit, and the test reads that request from
		// Application.quitRequested.
		Play("x");
		Assert.True(Application.quitRequested);
	}

	// 3
	[Fact]
	public void Settings_VolumeAndQuality()
	{
		Start();
		Assert.Contains("Settings\n\nVolume = V\nQuality = Q", Play("s"));
		// V steps through three sound states: music off, then music and effects off, then both on
		// again.
		var screen = Play("v");
		Assert.Contains("tooltip: Music Off", screen);
		Assert.Contains("music: menu (muted)", screen);
		// With only the music off, the player's effect source stays unmuted; the second state is
		// the one that mutes the player, fireworks and explosion sources.
		Assert.False(cc.plangman.audio.mute);
		Assert.Contains("tooltip: Music and Sfx Off", Play("v"));
		Assert.True(cc.plangman.audio.mute && cc.fireworks.audio.mute && cc.explosion.audio.mute);
		screen = Play("v");
		Assert.Contains("tooltip: Music and Sfx On", screen);
		Assert.Contains("music: menu\n", screen);
		Assert.False(cc.plangman.audio.mute);
		// Q toggles between two settings: fastest gives quality level 0, 30 frames per second and
		// hidden stars; highest gives level 1, 60 and shown stars.
		Assert.Contains("tooltip: Fastest Quality", Play("q"));
		Assert.Equal((0, 30, false), (QualitySettings.GetQualityLevel(), Application.targetFrameRate, cc.stars.active));
		Assert.Contains("tooltip: Highest Quality", Play("q"));
		Assert.Equal((1, 60, true), (QualitySettings.GetQualityLevel(), Application.targetFrameRate, cc.stars.active));
		Assert.Contains("New Game = N", Play("m"));
	}

	// 5
	[Fact]
	public void NewGame_BuildsLevelOne()
	{
		Start();
		Play("n");
		Assert.Equal(GameState.LevelLoading, cc.GetGameState());
		var sprite = cc.plangman.transform.Find("Sprite").gameObject;
		// Counts how often the player's Sprite child flips its active flag over 100 frames; at
		// least six flips that end with it shown is a blink that finished visible.
		int toggles = 0;
		bool shown = sprite.active;
		// Frames(1) sits in the loop's step, so each frame's flag is read before the next frame
		// runs.
		for (int i = 0; i < 100; i++, Frames(1))
			if (sprite.active != shown)
			{
				toggles++;
				shown = sprite.active;
			}
		Assert.True(toggles >= 6 && shown, "teleport blink");
		var screen = Play("300");
		Assert.Equal(GameState.LevelActive, cc.GetGameState());
		Assert.Contains("P", Picture(screen));
		// Four dashes stand for the four unguessed letters of "time", with level 1 of 25 and the
		// starting five zooms.
		Assert.Contains("--------\n----\n--------\n1/25\n5 zooms\n--------\n" + Basic, screen);
		Assert.Contains("sounds: spawn", screen);
		Assert.Contains("music: story", screen);
		var letters = Tagged("Letter");
		// Six letter blocks, one at each whole x from 7 to 12 once rounded, all at height 4, with
		// every letter of "time" among them.
		Assert.Equal(Enumerable.Range(7, 6), letters.Select(o => Mathf.RoundToInt(o.transform.position.x)).OrderBy(x => x));
		Assert.All(letters, o => Assert.Equal(4, o.transform.position.y));
		Assert.All("time", c => Assert.Contains(letters, o => Text(o) == c.ToString()));
	}

	// 6
	[Fact]
	public void Moving_RunJumpCreepRidePush()
	{
		GoTo(0);
		float x = Pos.x, y = Pos.y;
		Play("right 30");
		Assert.True(Pos.x > x + 1);
		x = Pos.x;
		Play("a 20");
		Assert.True(Pos.x < x - 0.5f);
		// Up and X both jump: within 10 held frames the player is over half a unit higher and off
		// the ground, and 60 frames later back on it at the starting height to one decimal place.
		foreach (var key in new[] { "up", "x" })
		{
			Frames(10, key);
			Assert.True(Pos.y > y + 0.5f && !P.IsGrounded());
			Play("60");
			Assert.True(P.IsGrounded());
			Assert.Equal(y, Pos.y, 1);
		}
		x = Pos.x;
		// The distance run in 30 frames is the baseline: creeping with left shift must cover under
		// 60% of it, so a run of 3 units allows at most 1.8.
		Frames(30, "right");
		float run = Pos.x - x;
		Play("30");
		x = Pos.x;
		Frames(30, "left shift", "right");
		Assert.True(Pos.x - x < 0.6f * run && P.hasCrept);

		// Five levels on from the first, the leftmost block tagged MovingBlock is the one the
		// player hops onto.
		Skip(5);
		WalkTo(16);
		var block = Tagged("MovingBlock").OrderBy(b => b.transform.position.x).First();
		HopTo(17);
		float low = 99, high = -99;
		// Over 120 frames on the block the player's height must span more than 0.8 while staying
		// grounded, which shows the block carries the player.
		for (int i = 0; i < 120; i++, Frames(1))
		{
			low = Math.Min(low, Pos.y);
			high = Math.Max(high, Pos.y);
		}
		Assert.True(high - low > 0.8f && P.IsGrounded(), "rides the moving block");
		// Space while on the moving block turns it loose, so its rigidbody is no longer kinematic
		// and walking into it from the left shoves it right.
		Play("space", "60");
		Assert.False(block.rigidbody.isKinematic);
		WalkTo(15);
		x = block.transform.position.x;
		Frames(60, "right");
		Assert.True(block.transform.position.x > x + 0.5f, "pushes the loose block");
	}

	// 7 (level 1: right letters at x 7, 8, 10, 12, wrong at 9 and 11)
	[Fact]
	public void Guess_RightZoomsOut_WrongFallsAndZoomsIn_WordCompletesLevel()
	{
		Start();
		Play("n", "100");
		string got = "";
		// The local function adds each guessed letter to got and checks the word line: with got
		// "e" it must read "---e".
		string Guess(int x)
		{
			got += Text(At(x));
			var screen = Select(At(x));
			Assert.Contains("--------\n" + new string("time".Select(c => got.Contains(c) ? c : '-').ToArray()) + "\n", screen);
			// Step sounds can come before the guess sound in the list, so "step, " is removed
			// before looking for "right".
			Assert.Contains("sounds: right", screen.Replace("step, ", ""));
			return screen;
		}
		// Zoom starts at 5: the first right guess gives one (6), the second gives two (8), and the
		// wrong guess takes one back (7).
		Assert.Contains("tooltip: zoom out\n", Guess(12));
		Assert.Equal(6, Zoom);
		Assert.Contains("tooltip: zoom out x2", Guess(10));
		Assert.Equal(8, Zoom);
		var wrong = At(11);
		var s = Select(wrong);
		Assert.Contains("tooltip: zoom in", s);
		Assert.Contains("wrong", s);
		Assert.Equal(7, Zoom);
		// A wrong letter turns loose and falls; 150 frames bring it below height 0.
		Assert.False(wrong.rigidbody.isKinematic);
		Play("150");
		Assert.True(wrong.transform.position.y < 0, "the wrong letter falls");
		Guess(8);
		Assert.Equal(7, Zoom); // one for the letter after one for the fall
		// The last right letter completes the level with one fireworks burst, after which the game
		// moves on to level 2 of 25.
		s = Guess(7);
		Assert.Equal(GameState.LevelComplete, cc.GetGameState());
		Assert.Contains("fireworks", s);
		Assert.Equal(1, cc.fireworks.particleEmitter.bursts);
		Assert.True(Until(() => cc.GetGameState() == GameState.LevelActive));
		Assert.Contains("2/25", Play());
	}

	// 8
	[Fact]
	public void Story_TypedOutThenDismissed()
	{
		GoTo(0);
		Play("l");
		var labels = new System.Collections.Generic.List<string>();
		// Gathers every GUI label over 200 frames, so that both a half-typed line and the whole
		// line can be found.
		for (int i = 0; i < 200; i++, Frames(1))
			labels.AddRange(GUI.labels);
		Assert.Contains("Once up", labels);
		Assert.Contains("Once upon a time...", labels);
		// Moving dismisses the story and brings back the basic instructions.
		var screen = Play("right 3");
		Assert.DoesNotContain("Once", screen);
		Assert.Contains(Basic, screen);
		Assert.Contains("Once upon a time...\n\nI fell", Play("l", "100"));
		screen = Play("esc");
		Assert.DoesNotContain("Once", screen);
		Assert.Contains(Basic, screen);
		// In each later story, Up or Space dismisses the text it was typing.
		foreach (var (key, typed) in new[] { ("up", "love.\n\nIt was"), ("space", "EOWYN.\n\nThe lov") })
		{
			Assert.Contains(typed, Play("l", "100"));
			Assert.DoesNotContain(typed, Play(key));
		}
	}

	// 9 (and 6: jetpack flight, hoverboard speed; 22: hoverboard reported)
	[Fact]
	public void QuestionBlocks_ZoomsBombJetpackHoverboard()
	{
		GoTo(1);
		WalkTo(6);
		HopTo(7);
		var screen = Play("space");
		// The first question block gives one zoom or two to five, so the zoom lands between 6 and
		// 10; selecting it a second time changes nothing.
		Assert.Matches("tooltip: zoom out( x[2-5])?\n", screen);
		Assert.InRange(Zoom, 6, 10);
		int zoom = Zoom;
		Play("space");
		Assert.Equal(zoom, Zoom);
		// The question block nearest the player must show the given icon child, hide its Text
		// child and use the controller's immobile block material.
		void Emptied(string icon)
		{
			var qb = Tagged("QuestionBlock").OrderBy(q => Math.Abs(q.transform.position.x - Pos.x)).First();
			Assert.True(qb.transform.Find(icon).gameObject.active && !qb.transform.Find("Text").gameObject.active);
			Assert.Same(cc.immobileBlockMaterial, qb.renderer.material);
		}
		Emptied("Mini Star");
		// Each of the next three levels holds a question block at about x 5 that gives one item: a
		// bomb, a jetpack, then a hoverboard.
		foreach (var (icon, tooltip) in new[] { ("Bomb", "+1 bomb"), ("Jetpack", "+1 jetpack"), ("Hoverboard", "+1 hoverboard") })
		{
			Skip(1);
			WalkTo(4);
			HopTo(5);
			Assert.Contains("tooltip: " + tooltip, Play("space"));
			Emptied(icon);
		}
		Assert.True(P.hasHoverboard);
		Frames(60, "right");
		// After 60 frames of running right on the hoverboard, the speed must exceed runSpeed by
		// more than 1.
		Assert.True(P.movement.speed > P.movement.runSpeed + 1, "hoverboard speed");
		Assert.Contains("ExternalCall: GotHoverboard()", console.ToString());
	}

	// 10
	[Fact]
	public void Bombs_PickedUpAndBlowUpWhatTheyMay()
	{
		GoTo(2);
		WalkTo(4);
		HopTo(5);
		Assert.Contains("1 bomb\n", Play("space"));
		// Walking to x 9 picks up a second bomb from the ground, which leaves no Bomb-tagged
		// object and adds Use Bomb to the instructions.
		WalkTo(9);
		var screen = Play();
		Assert.Contains("2 bombs\n--------\nUse Bomb = B", screen);
		Assert.Empty(Tagged("Bomb"));
		WalkTo(21);
		HopTo(23);
		Play("space");
		// Space on the block at x 23 turned it loose, and Single requires it to be the only loose
		// Block.
		var loose = Tagged("Block").Single(b => !b.rigidbody.isKinematic);
		WalkTo(22);
		var blocks = Tagged("Block").Length;
		// The bomb removes exactly one Block-tagged object and pushes the loose block past x 23.5.
		Assert.Contains("1 bomb\n", Play("b"));
		Assert.Equal(blocks - 1, Tagged("Block").Length);
		Assert.True(loose.transform.position.x > 23.5f, "the blast pushes the loose block");

		WalkTo(7);
		Assert.Contains("tooltip: I can't blow this up.", Play("b"));
		// Word reads the current word from the last "Word: " line of the console, so right and
		// wrong letters can be told apart.
		var right = Tagged("Letter").First(o => Word.Contains(Text(o)));
		WalkTo(right.transform.position.x);
		Assert.Contains("tooltip: I have to select it first.", Play("b"));
		// A right letter that has been selected still cannot be blown up.
		Assert.Contains("tooltip: I can't blow up right letters.", Play("space", "b"));
		var wrong = Tagged("Letter").First(o => !Word.Contains(Text(o)));
		Select(wrong);
		Frames(5);
		screen = Play("b"); // the player rides the falling letter
		Assert.False(wrong.active);
		Assert.Contains("fireworks", screen);

		GoTo(20); // a bomb on a block beside an enemy
		var enemy = Tagged("Enemy2").Single();
		WalkTo(4);
		HopTo(5);
		Play("space");
		WalkTo(20);
		HopTo(23);
		// Waits until the enemy walks below x 25.5, within reach of the bomb dropped from the
		// block.
		Until(() => enemy.transform.position.x < 25.5f);
		Assert.Contains("tooltip: -1 enemy", Play("b"));
		Assert.False(enemy.active);
	}

	// 11 (Juliet: in the last level's test)
	[Fact]
	public void PickUps_StarMiniStarJetpackGravitySwitch()
	{
		GoTo(0);
		WalkTo(19);
		// Picking up the star gives the hint, here the whole word "time", and removes every
		// Star-tagged object.
		var screen = Play("up 20");
		Assert.Contains("tooltip: clue revealed...", screen);
		Assert.Contains("hint: time", screen);
		Assert.Empty(Tagged("Star"));

		Skip(1);
		WalkTo(6);
		HopTo(8);
		WalkTo(20);
		HopTo(21);
		HopTo(23);
		Assert.Empty(Tagged("MiniStar"));
		// One pickup zoom over the starting 5 gives 6.
		Assert.Equal(6, Zoom);

		Skip(2);
		WalkTo(4);
		HopTo(6);
		WalkTo(21);
		// The jetpack picked up sets hasJetpack and hides the controller's jetpack object.
		Assert.True(P.hasJetpack && !cc.jetpack.active);

		// Fourteen more levels on, a switch at x 4 turns letter gravity off.
		Skip(14);
		WalkTo(4);
		Assert.Contains("tooltip: letter gravity off", Play("up 20"));
		var wrong = Tagged("Letter").First(o => !Word.Contains(Text(o)));
		float y = wrong.transform.position.y;
		Select(wrong);
		Play("60");
		Assert.False(wrong.rigidbody.isKinematic);
		Assert.Equal(y, wrong.transform.position.y, 1); // it no longer falls
	}

	// 12 (level 10: an enemy walks between blocks at x 16 and 26)
	[Fact]
	public void Enemies_WalkHitAndGetSmashed()
	{
		GoTo(9);
		var enemy = Tagged("Enemy3").Single();
		float low = 99, high = -99;
		// Over 400 frames the enemy's x must stay inside 16.5 to 25.5 and span more than 6 units.
		for (int i = 0; i < 400; i++, Frames(1))
		{
			low = Math.Min(low, enemy.transform.position.x);
			high = Math.Max(high, enemy.transform.position.x);
		}
		Assert.True(low > 16.5f && high < 25.5f && high - low > 6, "walks its platform");
		WalkTo(15);
		HopTo(16);
		Until(() => enemy.transform.position.x > 22);
		WalkTo(18);
		// Touching the enemy takes a zoom, 5 to 4, and then puts the player back near the start,
		// below x 3.
		Assert.True(Until(() => Zoom == 4), "touching zooms in");
		Assert.Contains("tooltip: zoom in", Play("60"));
		Assert.True(Pos.x < 3, "respawned");
		WalkTo(15);
		HopTo(16);
		// Standing at the block's edge at 16.4, the player waits for the enemy to walk out past 21
		// and come back below 19, then moves right onto it.
		WalkTo(16.4f);
		Until(() => enemy.transform.position.x > 21);
		Until(() => enemy.transform.position.x < 19);
		var screen = Play("right 20");
		Assert.False(enemy.active);
		Assert.Contains("tooltip: -1 enemy", screen);
		Assert.Contains("smoosh", screen);
		// The smash gives back the zoom the touch cost, 4 to 5.
		Assert.Equal(5, Zoom);
	}

	// 13 (level 1: the wrong letter at x 9 falls and leaves a hole)
	[Fact]
	public void Falling_RespawnsZoomsInThenCountsDownAndResets()
	{
		Start();
		Play("n", "100");
		// Selecting the wrong letter at x 9 drops it, which opens the hole the player falls
		// through.
		Select(At(9));
		var screens = new System.Text.StringBuilder();
		string seen = "";
		// The player steps off at 8.6 into the hole, falls below 0, and is back above height 4
		// with control; every screen in between is kept, since tooltips come and go.
		void Fall(bool walk = true)
		{
			if (walk)
				StepOff(8.6f);
			Until(() => Pos.y < 0);
			// Append never returns null, so that part of the condition only records the screen on
			// each frame.
			Until(() => screens.Append(Program.Screen()) != null && Pos.y > 4 && P.canControl);
			seen = screens.ToString();
		}
		// The wrong guess took zoom 5 to 4, and the four falls give 3, 2, 1 and 0; the first needs
		// no walk, since the player stood on the letter when it fell.
		for (int zoom = 3; zoom >= 0; zoom--)
		{
			Fall(zoom < 3);
			Assert.Equal(zoom, Zoom);
		}
		Assert.Contains("tooltip: zoom in", seen);
		// At zero zooms, one fall shows the minimum, and each fall after that counts down to a
		// reset.
		Fall();
		Assert.Contains("tooltip: min zoom reached", seen);
		Fall();
		Assert.Contains("tooltip: reset in 2", seen);
		Assert.Contains("1/25\nreset in 2", seen);
		Fall();
		Assert.Contains("1/25\nreset in 1", seen);
		// one more miss at the minimum zoom, here a wrong guess, resets the level
		var screen = Select(At(11));
		Assert.Contains("1/25\nresetting!", screen);
		Assert.Contains("tooltip: resetting!", screen);
		Assert.Contains("tooltip: reset\n", Play("100"));
		Assert.Equal(5, Zoom);
		// After the reset the letter at x 9 is kinematic again and back at height 4, with the zoom
		// at 5.
		Assert.True(At(9).rigidbody.isKinematic && At(9).transform.position.y == 4, "the level is built again");
	}

	// 14
	[Fact]
	public void LevelKeys_ResetEscSkipVolumeMenu()
	{
		Start();
		Play("n", "100");
		Select(At(7));
		Assert.Equal(6, Zoom);
		// R clears the guessed letter from the word and takes the zoom from 6 back to 5.
		var screen = Play("r", "100");
		Assert.Contains("tooltip: reset", screen);
		Assert.Contains("--------\n----\n", screen);
		Assert.Equal(5, Zoom);
		// The first Esc hides the instructions, leaving only an Esc line, and the second brings
		// them back.
		screen = Play("esc");
		Assert.Contains("--------\nEsc\n", screen);
		Assert.DoesNotContain("Move =", screen);
		Assert.Contains(Basic, Play("esc"));
		Play("z");
		Assert.Equal(5, Zoom); // only in the editor
		// Outside the editor, L does not skip a level that has not been completed.
		Assert.Contains("1/25", Play("l", "100"));
		Assert.Contains("music: story (muted)", Play("v"));
		Solve("time");
		Until(() => cc.GetGameState() == GameState.LevelActive);
		// Once level 1 is solved, K goes back to it and L forward to level 2.
		Assert.Contains("1/25", Play("k", "100"));
		Assert.Contains("2/25", Play("l", "100"));
		Assert.Contains("2/25", Play("l", "100")); // level 2 not completed yet
		Assert.Contains("New Game = N\nResume Game = R", Play("m"));
	}

	// 15
	[Fact]
	public void Resume_KeepsLevelBombsAndZoomsAcrossARestart()
	{
		GoTo(2);
		WalkTo(4);
		HopTo(5);
		Play("space");
		WalkTo(9);
		Solve(Word);
		Until(() => cc.GetGameState() == GameState.LevelActive);
		int zoom = Zoom;
		// The third level is solved, so the game is at the fourth.
		Assert.Contains("4/25", Play());
		// A new Start with the same prefs file, followed by Resume, must restore the level, the
		// zoom count and both bombs.
		Start();
		Assert.Contains("Resume Game = R", Play());
		var screen = Play("r", "100");
		Assert.Contains("4/25\n" + zoom + " zoom", screen);
		Assert.Contains("2 bombs", screen);
	}

	// 16, 17 (the word, the star, 26), 18 (R on the game-over screen)
	[Fact]
	public void SecondToLastLevel_WordStarAndNumbers()
	{
		GoTo(24);
		Play("right 2");
		// Solving the word shows it but does not complete this level.
		Assert.Contains("--------\nthe end\n", Solve("the end"));
		Assert.Equal(GameState.LevelActive, cc.GetGameState());
		WalkTo(12);
		var screen = Play("up 20");
		Assert.Contains("To my adversary", screen);
		Assert.Contains("hint: the end", screen);
		Play("120");
		// The number blocks are selected in order, 2 then 6, to make 26, which completes the
		// level.
		Assert.Contains("--------\n2\n", Select(Block("Number", '2')));
		Assert.Contains("--------\n26\n", Select(Block("Number", '6')));
		Assert.Equal(GameState.LevelComplete, cc.GetGameState());
		Play("300");
		// After the level is complete a SpawnBlock turns loose, and the player's fall then ends
		// the game.
		Assert.Contains(Tagged("SpawnBlock"), b => !b.rigidbody.isKinematic);
		Assert.True(Until(() => cc.GetGameState() == GameState.GameOver), "falling ends the game");
		screen = Play("240");
		Assert.Contains("Retry Level = R\nMain Menu = M", screen);
		Assert.Contains("press r to retry\nlevel", screen);
		// R on the game-over screen goes back into the second-to-last level.
		Play("r", "100");
		Assert.Equal((GameState.LevelActive, true), (cc.GetGameState(), cc.IsSecondToLastLevel()));
	}

	// 17 (the dead Juliet), 18, 11 (Juliet)
	[Fact]
	public void DeadJulietLeadsToLastLevel_WhichWinsTheGame()
	{
		GoTo(24);
		WalkTo(22);
		HopTo(23);
		// Reaching x 23 picks up Juliet.
		Assert.True(P.hasJuliet);
		Assert.DoesNotContain("New Game = N", Play("m")); // on the way out, as when a level is complete
		// The pickup takes every zoom, which leaves 0 for the last level.
		Assert.Equal(0, Zoom);
		Assert.True(Until(() => cc.IsLastLevel()));
		Assert.True(Until(() => cc.juliet.active));
		var screen = Play("100");
		Assert.Contains(":", Picture(screen));
		Assert.Contains("26\n0 zooms", screen);
		WalkTo(4);
		// Juliet is picked up again in the last level, with one fireworks burst.
		Assert.True(P.hasJuliet && !cc.juliet.active);
		Assert.Equal(1, cc.fireworks.particleEmitter.bursts);
		Select(At(23)); // the w cells hold wrong letters
		// At zero zooms the second wrong guess starts the countdown at 2.
		Assert.Contains("26\nreset in 2", Select(At(18)));
		Assert.Contains("26\n0 zooms", Play("r", "100")); // the countdown starts again
		Solve("and we lived happily ever after");
		Assert.True(Until(() => cc.GetGameState() == GameState.GameWon));
		screen = Play();
		Assert.Contains("--------\nthe end\n", screen);
		Assert.Contains("Retry Level = R", screen);
		Assert.Contains("New Game = N\nResume Game = R", Play("m"));
	}

	// 19
	[Fact]
	public void Hud_StatsAndInstructionsKeptCurrent()
	{
		GoTo(1);
		Assert.Contains("2/25\n5 zooms\n--------\n" + Basic, Play("right 2"));
		WalkTo(6);
		HopTo(8);
		// Selecting the e letter gives a zoom, 5 to 6, and changes the instructions to Reset, Move
		// Slowly and Main Menu.
		Assert.Contains("2/25\n6 zooms\n--------\nReset Level = R\nMove Slowly = Shift\nMain Menu = M", Select(Block("Letter", 'e')));
		// After creeping with Shift, the instructions drop Move Slowly and offer Hide Instructions
		// instead.
		Assert.Contains("Reset Level = R\nMain Menu = M\nHide Instructions = Esc", Play("shift right 5"));
		Skip(1);
		WalkTo(4);
		HopTo(5);
		var screen = Play("space");
		Assert.Contains("3/25\n5 zooms\n1 bomb\n--------\nUse Bomb = B\nReset Level = R\nMain Menu = M", screen);
	}

	// 20
	[Fact]
	public void Tooltips_RiseThenGoBackToTheirPool()
	{
		Start();
		Play("n", "100", "v");
		// V pops up exactly one tooltip; over 60 frames it rises one unit, to one decimal place.
		var tooltip = Tagged("Tooltip").Single();
		float y = tooltip.transform.position.y;
		Frames(60);
		Assert.Equal(y + 1, tooltip.transform.position.y, 1);
		Frames(150);
		// About 150 frames later it is gone, and the next V shows the same object again.
		Assert.Empty(Tagged("Tooltip"));
		Play("v");
		Assert.Same(tooltip, Tagged("Tooltip").Single());
	}

	// 21
	[Fact]
	public void Music_MenuAndEachLevelsClip()
	{
		Start(true);
		Assert.Contains("music: menu", Play());
		Play("n", "60");
		Assert.Equal("menu", cc.musicSource.clip.name);
		// Sixty frames into the new game, the menu clip is still playing, with its volume partway
		// down.
		Assert.InRange(cc.musicSource.volume, 0.1f, 0.9f); // the menu's music fades away
		Assert.Contains("music: story", Play("300"));
		// Starting from the first level, skips of 9, 8 and 7 reach level indexes 9, 17 and 24,
		// each with its own clip.
		foreach (var (levels, clip) in new[] { (9, "space"), (8, "castle"), (7, "finale") })
		{
			Skip(levels);
			Assert.Contains("music: " + clip, Play("300"));
		}
		Assert.Contains("music: menu", Play("m", "300"));
	}

	// 22 (the hoverboard: in the question blocks' test)
	[Fact]
	public void HostPage_LevelTimesAndDiagnostics()
	{
		Start();
		Assert.Contains("tooltip: level 0 quality 1 60 fps", Play("send PrintDiagnostics"));
		Play("n", "100");
		// Starting the first level reports LevelComplete(0, 0) to the host page.
		Assert.Contains("ExternalCall: LevelComplete(0, 0)", console.ToString());
		Solve("time");
		// After the word is solved the call reports level 1 and a time of at least 10, a nonzero
		// digit followed by more digits.
		Assert.Matches(@"ExternalCall: LevelComplete\(1, [1-9]\d+\)", console.ToString());
		Assert.Contains("tooltip: level 1 quality 1 60 fps", Play("send PrintDiagnostics"));
	}

	// 23
	[Fact]
	public void Editor_WordHintsZoomQualitySkip()
	{
		Start(true);
		Assert.Contains("There are 85 hints.", console.ToString());
		Assert.DoesNotContain("WARNING", console.ToString());
		Play("n", "100");
		Assert.Contains("Word: time", console.ToString());
		// In the editor, Z steps the zoom from 5 to 0, then 10, then back to 5.
		foreach (var zoom in new[] { 0, 10, 5 })
		{
			Play("z");
			Assert.Equal(zoom, Zoom);
		}
		Assert.Contains("tooltip: Fastest Quality", Play("q"));
		Assert.Equal(30, Application.targetFrameRate);
		// In the editor, L skips a level that has not been completed.
		Assert.Contains("2/25", Play("l", "100"));
	}
}
