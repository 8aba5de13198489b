// The rules and branches the jobs rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	[Fact]
	public void Stats_ZoomsCountdownLastLevelBombs()
	{
		// The second argument is fixed at 26, so every case reads as level N of 25 until `last` is
		// set. In the output, the level index is shown one higher, and leading newlines pad the
		// text so that a two-line result (level and zooms) gets three newlines, while a three-line
		// result that adds a bombs line gets only two.
		string Stats(int level, bool last, int bombs, int zooms, int minZooms) => StringResources.getStats(level, 26, last, bombs, zooms, minZooms);
		Assert.Equal("\n\n\n1/25\n1 zoom", Stats(0, false, 0, 1, 0));
		Assert.Equal("\n\n\n5/25\n0 zooms", Stats(4, false, 0, 0, 1));
		// With no zooms left, minZooms counts down to a reset: 2 gives "reset in 2", 3 gives
		// "reset in 1", and 4 gives "resetting!".
		Assert.Equal("\n\n\n5/25\nreset in 2", Stats(4, false, 0, 0, 2));
		Assert.Equal("\n\n\n5/25\nreset in 1", Stats(4, false, 0, 0, 3));
		Assert.Equal("\n\n\n5/25\nresetting!", Stats(4, false, 0, 0, 4));
		Assert.Equal("\n\n\n5/25\n3 zooms", Stats(4, false, 0, 3, 3)); // a countdown only at zoom 0
		// On the last level, the count is shown alone as "26" with no "/25", and one bomb takes
		// the singular "bomb".
		Assert.Equal("\n\n26\n10 zooms\n1 bomb", Stats(25, true, 1, 10, 0));
		Assert.Equal("\n\n2/25\n5 zooms\n2 bombs", Stats(1, false, 2, 5, 0));
	}

	[Fact]
	public void Instructions_Variants()
	{
		// The sixth argument of getInstructions is always false here, so none of these cases
		// varies it.
		string Instructions(bool show, int level, bool canSkip, int bombs, bool guessed, bool crept) =>
			StringResources.getInstructions(show, level, canSkip, bombs, guessed, false, crept);
		const string basic = "Move = Arrows or WASD\nJump = Up or X\nSelect = Space\nMain Menu = M";
		// Every case in this test comes out as five lines, padded with leading newlines; with
		// `show` false, only "Esc" is left on the last line.
		Assert.Equal("\n\n\n\nEsc", Instructions(false, 3, true, 1, true, true));
		Assert.Equal("\n" + basic, Instructions(true, 3, true, 0, false, true)); // before a guess
		Assert.Equal("\n" + basic, Instructions(true, 0, true, 0, true, true)); // level 1 keeps them
		// A bomb in hand puts "Use Bomb = B" in front of the basic controls.
		Assert.Equal("Use Bomb = B\n" + basic, Instructions(true, 3, false, 1, false, false));
		// After a guess, without skipping or bombs, the text lists reset and slow movement; in
		// this case crept is false, and the "Move Slowly" line appears.
		Assert.Equal("\n\nReset Level = R\nMove Slowly = Shift\nMain Menu = M", Instructions(true, 3, false, 0, true, false));
		Assert.Equal("Next/Prev Level = L/K\nUse Bomb = B\nReset Level = R\nMain Menu = M\nHide Instructions = Esc",
			Instructions(true, 3, true, 2, true, true));
	}

	[Fact]
	public void LevelManager_ParsesLevelsAndPicksWords()
	{
		// Lines holding only "-" end a level, "\r\n" comes out as "\n", and the "--- 2" line is
		// kept out of the level's text. The trailing separator does not make a third level.
		var levels = new LevelManager("ab\r\ncd\n-\n--- 2\nef\n-\n");
		Assert.Equal(2, levels.GetNumberOfLevels());
		Assert.Equal("ab\ncd", levels.GetLevelText(0));
		Assert.Equal("ef", levels.GetLevelText(1));
		// The bool chooses between giving back the passed word and another word for that level.
		Assert.Equal("love", levels.GetWord(1, "fell", true)); // guessed at before: the other word
		Assert.Equal("fell", levels.GetWord(1, "fell", false)); // not: the same word again
		Assert.Equal("time", levels.GetWord(0, "time", true)); // no other word
		// A word for level 2 comes from that level's entry in storyAndWords, never from its first
		// element.
		Assert.Contains(levels.GetWord(2, "time", false), StringResources.storyAndWords[2].Skip(1));
	}

	[Fact]
	public void Pool_ReusesAndUnspawnsOnlyItsActiveCopies()
	{
		Start();
		var prefab = new GameObject("Thing");
		prefab.MakePrefab();
		int created = 0;
		var pool = new GameObjectPool(prefab, 1, o => created++, false);
		var a = pool.Spawn(Vector3.one, Quaternion.identity);
		Assert.True(a.active);
		Assert.Equal(1, created);
		// Unspawn is true only for an active copy that this pool spawned; a second call on the
		// same copy, or a call on an object from outside the pool, gives false.
		Assert.True(pool.Unspawn(a));
		Assert.False(pool.Unspawn(a)); // already put away
		// An unspawned copy is handed out again before a new one is created, so the callback has
		// run only twice by the end.
		Assert.Same(a, pool.Spawn(Vector3.zero, Quaternion.identity));
		var b = pool.Spawn(Vector3.zero, Quaternion.identity);
		Assert.NotSame(a, b);
		Assert.Equal(2, created);
		Assert.False(pool.Unspawn(new GameObject("Foreign")));
		pool.Unspawn(b);
		int active = 0, all = 0;
		// When passed true, ForEach visits only active copies; when passed false, it visits all of
		// them.
		pool.ForEach(o => active++, true);
		pool.ForEach(o => all++, false);
		Assert.Equal((1, 2), (active, all));
	}

	[Fact]
	public void Camera_ZoomStaysWithinItsBounds()
	{
		Start();
		var camera = (CameraScrolling)Camera.main.GetComponent(typeof(CameraScrolling));
		Assert.Equal(CameraScrolling.defaultZoom, camera.GetZoom());
		// Zooming past either end clamps to the range 0 to 10.
		Assert.True(camera.TryZoomIn(7));
		Assert.Equal(0, camera.GetZoom());
		Assert.False(camera.TryZoomIn(1));
		Assert.True(camera.TryZoomOut(12));
		Assert.Equal(10, camera.GetZoom());
		Assert.False(camera.TryZoomOut(1));
		// An out-of-range TrySetZoom returns false but still moves the zoom to the nearer bound,
		// for example from 0 to 10 when asked for 11.
		Assert.False(camera.TrySetZoom(-3));
		Assert.Equal(0, camera.GetZoom());
		Assert.False(camera.TrySetZoom(11));
		Assert.Equal(10, camera.GetZoom());
		Assert.True(camera.TrySetZoom(4));
		Assert.Equal(4, camera.GetZoom());
	}

	[Fact]
	public void Prefs_SavedGameAndEachLevelsValues()
	{
		Start();
		Assert.False(PlayerPrefsHelper.HasSavedGame());
		// With nothing saved, each getter returns the default it was passed.
		Assert.Equal((7, 6), (PlayerPrefsHelper.GetSavedBombs(3, 7), PlayerPrefsHelper.GetSavedZooms(3, 6)));
		PlayerPrefsHelper.SaveGame(3, 2, 8);
		PlayerPrefsHelper.SaveGame(4, 1, 9);
		Assert.True(PlayerPrefsHelper.HasSavedGame());
		Assert.Equal((4, 1, 9), (PlayerPrefsHelper.GetSavedLevel(), PlayerPrefsHelper.GetSavedBombs(), PlayerPrefsHelper.GetSavedZooms()));
		// The second save becomes the saved game, yet level 3's own bombs and zooms are still
		// stored.
		Assert.Equal((2, 8), (PlayerPrefsHelper.GetSavedBombs(3, 0), PlayerPrefsHelper.GetSavedZooms(3, 0)));
		Assert.Equal(5, PlayerPrefsHelper.GetSavedZooms(5, 5));
	}

	[Fact]
	public void Host_CanSkipOnlyCompletedLevels()
	{
		Start();
		var host = (HostHelper)cc.GetComponent(typeof(HostHelper));
		Assert.False(host.CanSkipLevel(1));
		// Completing level 2 makes levels 1 and 2 skippable, but not level 0 or level 3.
		host.LevelComplete(2, 1500);
		Assert.True(host.CanSkipLevel(1) && host.CanSkipLevel(2));
		Assert.False(host.CanSkipLevel(3) || host.CanSkipLevel(0));
		host.LevelComplete(1, 10); // the highest stays
		Assert.True(host.CanSkipLevel(2));
		// The completion is written to the console as an external call.
		Assert.Contains("ExternalCall: LevelComplete(2, 1500)", console.ToString());
	}

	[Fact]
	public void QuestionBlock_GivesBombsOneAtATimeZoomsAtOnceJetpackOnce()
	{
		GoTo(1);
		var block = Tagged("QuestionBlock").Single();
		var qb = (QuestionBlock)block.GetComponent(typeof(QuestionBlock));
		// The zooms come all at once, between 1 and 5, so the next call gets 0.
		Assert.InRange(qb.TryGetZooms(), 1, 5);
		Assert.Equal(0, qb.TryGetZooms());
		var bombIcon = block.transform.Find("Bomb").gameObject;
		qb.bombs = 2;
		Assert.True(qb.TryGetBomb());
		Assert.False(bombIcon.active);
		Assert.True(qb.TryGetBomb());
		Assert.True(bombIcon.active);
		Assert.False(qb.TryGetBomb());
		// The jetpack is given once, and this block has no hoverboard.
		qb.hasJetpack = true;
		Assert.True(qb.TryGetJetpack());
		Assert.False(qb.TryGetJetpack() || qb.TryGetHoverboard());
	}

	// Level 1's wrong letter at x 9 leaves a hole to step off into.
	[Fact]
	public void Jump_FromTheGroundOrJustOffIt_InTheAirOnlyWithTheJetpack()
	{
		GoTo(0);
		Select(At(9));
		Until(() => Pos.y < 0);
		Until(() => Pos.y > 4 && P.canControl);
		Frames(1, "up");
		Assert.True(P.movement.verticalSpeed > 0);
		Until(() => P.movement.verticalSpeed < 0);
		// Past the top of the jump, pressing up again does not change the downward speed.
		Frames(1, "up");
		Assert.True(P.movement.verticalSpeed < 0, "no second jump in the air");
		Play("60");
		StepOff(8.6f);
		Frames(10);
		Frames(1, "up");
		Assert.True(P.movement.verticalSpeed < 0, "too late after leaving the ground");
		Until(() => Pos.y < 0);
		Until(() => Pos.y > 4 && P.canControl);
		// Jumping right after stepping off still works, while jumping 10 frames later does not.
		StepOff(8.6f);
		Frames(1, "up");
		Assert.True(P.movement.verticalSpeed > 0, "just off the ground still jumps");

		Skip(3);
		WalkTo(4);
		HopTo(5);
		Play("space", "up");
		Until(() => P.movement.verticalSpeed < 0);
		float speed = P.movement.verticalSpeed;
		Frames(1, "up");
		// In the air, the jetpack raises the vertical speed by more than 3 within a single frame.
		Assert.True(P.movement.verticalSpeed > speed + 3, "with the jetpack a jump in the air");
		float y = Pos.y;
		Frames(60, "up");
		Assert.True(Pos.y > y + 4, "a held jump rises");
	}
}
