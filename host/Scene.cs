// The start's scene: what the Unity editor's scene would hold, built in code with the game's own
// classes; art and sound are blank placeholders. Each renderer's glyph is what the text picture
// shows for it (README lists them).
using System.IO;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Engine.Reset runs first and clears every object, coroutine, the clock and input, so each
	/// call builds a fresh scene. A missing levels file makes File.ReadAllText throw.
	/// </summary>
	public static CentralController Build(string levelsPath)
	{
		Engine.Reset();
		// Buttons and axes list Unity key names; GetButton is true when any of a button's keys is
		// held.
		Input.buttons["Jump"] = new[] { "up", "w", "x" };
		Input.buttons["Select"] = new[] { "space" };
		Input.buttons["Slow"] = new[] { "left shift" };
		Input.buttons["Bomb"] = new[] { "b" };
		// GetAxisRaw gives 1 for right or d, -1 for left or a, and 0 when both sides are held.
		Input.axes["Horizontal"] = (new[] { "left", "a" }, new[] { "right", "d" });

		// Camera.main finds the camera by this tag, and Program.Screen draws through it.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraScrolling>();

		var controller = new GameObject("Central Controller");
		var cc = controller.AddComponent<CentralController>();
		controller.AddComponent<HostHelper>();
		cc.musicSource = controller.AddComponent<AudioSource>();
		// Volume 0 does not hide the music in the text output, which reports it by isPlaying and
		// the clip name.
		cc.musicSource.volume = 0;

		// The player starts inactive; a level activates it.
		var plangman = new GameObject("Plangman") { tag = "Player" };
		var characterController = plangman.AddComponent<CharacterController>();
		characterController.height = 1;
		characterController.radius = 0.4f;
		plangman.AddComponent<AudioSource>();
		var player = plangman.AddComponent<PlangmanController>();
		player.cc = cc;
		player.spawnPoint = new GameObject("Spawn Point").transform;
		// The '\0' glyph gives the exhaust no renderer, so it never appears in the picture.
		player.jetpackExhaust = Child(plangman, "Jetpack Exhaust", '\0');
		player.jetpackExhaust.AddComponent<ParticleEmitter>();
		player.spawnSound.clip = Clip("spawn");
		player.stepSound.clip = Clip("step");
		Child(plangman, "Sprite", 'P');
		// Inactive before the first frame, the player is not woken by the first RunFrame and is
		// skipped when drawing.
		plangman.SetActiveRecursively(false);
		cc.plangman = plangman;

		cc.juliet = Thing("Juliet", "Juliet", ':', false);
		cc.julietDead = Thing("Juliet Dead", "JulietDead", ';', true);
		cc.jetpack = Thing("Jetpack", "Jetpack", '$', false);
		cc.title = new GameObject("Title");
		cc.title.transform.position = new Vector3(12, 5, 0);
		cc.hints = new GameObject("Hints");
		// One hint child per word, skipping index 0 of each entry as LevelManager.GetWord does; a
		// repeated word gives two children with the same name.
		foreach (string[] storyAndWords in StringResources.storyAndWords)
			for (int i = 1; i < storyAndWords.Length; i++)
				new GameObject(storyAndWords[i]).transform.parent = cc.hints.transform;
		new GameObject("unknown").transform.parent = cc.hints.transform;
		cc.stars = new GameObject("Stars");
		cc.fireworks = Emitter("Fireworks");
		cc.explosion = Emitter("Explosion");

		// The letter itself draws nothing; its text child shows the letter once its text is
		// exactly one character.
		cc.letterPrefab = Thing("Letter", "Letter", '\0', true);
		Text(cc.letterPrefab, "");
		cc.blockPrefab = Thing("Block", "Block", '#', true);
		cc.movingBlockPrefab = Thing("Moving Block", "MovingBlock", '=', true);
		cc.movingBlockPrefab.AddComponent<MovingBlock>();
		cc.spawnBlockPrefab = Thing("Spawn Block", "SpawnBlock", '%', true);
		cc.pillarPrefab = Thing("Pillar", "Pillar", '|', true);
		cc.spherePrefab = Thing("Sphere", "Sphere", '0', true);
		cc.spherePrefab.AddComponent<Animation>();
		// The '?' child is a one-character TextMesh, so the picture can show '?' rather than the
		// '#' of a plain block.
		cc.questionBlockPrefab = Thing("Question Block", "QuestionBlock", '#', true);
		cc.questionBlockPrefab.AddComponent<QuestionBlock>();
		Text(cc.questionBlockPrefab, "?");
		// Each icon child is drawn with its own glyph, the same glyphs as the matching pickups.
		foreach (var icon in new[] { ("Jetpack", '$'), ("Bomb", '!'), ("Mini Star", '+'), ("Hoverboard", 'H') })
			Child(cc.questionBlockPrefab, icon.Item1, icon.Item2).AddComponent<Animation>();
		cc.numberBlockPrefab = Thing("Number Block", "Number", '\0', true);
		Text(cc.numberBlockPrefab, "");
		cc.starPrefab = Thing("Star", "Star", '*', false);
		cc.miniStarPrefab = Thing("Mini Star", "MiniStar", '+', false);
		// The arrow gets only a renderer: no collider and no rigidbody, unlike the objects built
		// by Thing.
		cc.arrowPrefab = new GameObject("Arrow") { tag = "Arrow" };
		cc.arrowPrefab.AddComponent<Renderer>().glyph = '~';
		cc.bombPrefab = Thing("Bomb", "Bomb", '!', false);
		cc.gravitySwitchPrefab = Thing("Gravity Switch", "GravitySwitch", '\\', false);
		cc.tooltipPrefab = new GameObject("Tooltip") { tag = "Tooltip" };
		cc.tooltipPrefab.AddComponent<Tooltip>();
		cc.tooltipPrefab.AddComponent<TextMesh>();
		// The tooltip's renderer has no glyph and draws only one-character text; Program.Screen
		// prints tooltip text in full by tag.
		cc.tooltipPrefab.AddComponent<Renderer>().material = Material();
		cc.enemyPrefab = Enemy("Enemy", '}', 1);
		cc.enemy2Prefab = Enemy("Enemy2", '{', 1);
		cc.enemy3Prefab = Enemy("Enemy3", ']', 0.4f);
		// Each template is made a prefab only after all its components and children are attached.
		foreach (var prefab in new[] { cc.letterPrefab, cc.blockPrefab, cc.movingBlockPrefab, cc.spawnBlockPrefab, cc.pillarPrefab,
			cc.spherePrefab, cc.questionBlockPrefab, cc.numberBlockPrefab, cc.starPrefab, cc.miniStarPrefab, cc.arrowPrefab,
			cc.bombPrefab, cc.gravitySwitchPrefab, cc.tooltipPrefab, cc.enemyPrefab, cc.enemy2Prefab, cc.enemy3Prefab })
			prefab.MakePrefab();

		cc.blockMaterial = Material();
		cc.selectedBlockMaterial = Material();
		cc.immobileBlockMaterial = Material();
		cc.pillarMaterial = Material();
		cc.selectedPillarMaterial = Material();
		cc.sphereMaterial = Material();
		cc.selectedSphereMaterial = Material();
		cc.textMaterial = Material();
		cc.selectedTextMaterial = Material();
		cc.guiSkin = new GUISkin();
		// GetStyle finds styles by these names and gives null for any other name.
		cc.guiSkin.customStyles = new[] { new GUIStyle { name = "Menu" }, new GUIStyle { name = "Instructions" },
			new GUIStyle { name = "Story" }, new GUIStyle { name = "Stats" } };
		cc.rightSound.clip = Clip("right");
		cc.wrongSound.clip = Clip("wrong");
		cc.starSound.clip = Clip("star");
		cc.fireworksSound.clip = Clip("fireworks");
		cc.smooshSound.clip = Clip("smoosh");
		// startLevel is 1-based, so menu and story music both begin at level 1.
		cc.music = new[] { Music("menu", 1), Music("story", 1), Music("space", 10), Music("castle", 18), Music("finale", 25) };
		cc.levelsFile = new TextAsset(File.ReadAllText(levelsPath));
		return cc;
	}

	/// <summary>
	/// With glyph '\0' the child gets no renderer and no material.
	/// </summary>
	static GameObject Child(GameObject parent, string name, char glyph)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		if (glyph != '\0')
		{
			var renderer = child.AddComponent<Renderer>();
			renderer.glyph = glyph;
			renderer.material = Material();
		}
		return child;
	}

	// An object with a unit box collider and a renderer; a body also has a rigidbody.
	static GameObject Thing(string name, string tag, char glyph, bool body)
	{
		var thing = new GameObject(name) { tag = tag };
		thing.AddComponent<BoxCollider>();
		if (body)
			thing.AddComponent<Rigidbody>().isKinematic = true;
		var renderer = thing.AddComponent<Renderer>();
		renderer.glyph = glyph;
		renderer.material = Material();
		return thing;
	}

	/// <summary>
	/// The text child's renderer keeps glyph '\0', so it draws only when its text is one character.
	/// </summary>
	static void Text(GameObject parent, string text)
	{
		var child = new GameObject("Text");
		child.transform.parent = parent.transform;
		child.AddComponent<TextMesh>().text = text;
		child.AddComponent<Animation>();
		child.AddComponent<Renderer>().material = Material();
	}

	/// <summary>
	/// Enemies are not bodies; only the collider's height changes, for example 0.4 for Enemy3.
	/// </summary>
	static GameObject Enemy(string tag, char glyph, float height)
	{
		var enemy = Thing(tag, tag, glyph, false);
		enemy.GetComponent<BoxCollider>().size = new Vector3(1, height, 1);
		enemy.AddComponent<EnemyController>();
		return enemy;
	}

	/// <summary>
	/// An emitter has no renderer, so it is never drawn, only counted in bursts and heard through
	/// its source.
	/// </summary>
	static GameObject Emitter(string name)
	{
		var emitter = new GameObject(name);
		emitter.AddComponent<ParticleEmitter>();
		emitter.AddComponent<AudioSource>();
		return emitter;
	}

	/// <summary>
	/// Each call makes a new material and texture, so a change to one object's texture offset
	/// leaves the others alone.
	/// </summary>
	static Material Material() { return new Material { mainTexture = new Texture() }; }

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	static MusicClip Music(string name, int startLevel) { return new MusicClip { clip = Clip(name), startLevel = startLevel }; }
}
