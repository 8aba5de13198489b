using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

using Array = System.Array;
using Random = UnityEngine.Random;

[System.Serializable]
[RequireComponent(typeof(HostHelper))]
public class CentralController : MonoBehaviour {
	public GameObject plangman;
	public GameObject juliet;
	public GameObject julietDead;
	public GameObject title;
	public GameObject hints;
	public GameObject stars;

	public GameObject gravitySwitchPrefab;
	public GameObject enemyPrefab;
	public GameObject enemy2Prefab;
	public GameObject enemy3Prefab;
	public GameObject letterPrefab;
	public GameObject spherePrefab;
	public GameObject pillarPrefab;
	public GameObject blockPrefab;
	public GameObject movingBlockPrefab;
	public GameObject spawnBlockPrefab;
	public GameObject questionBlockPrefab;
	public GameObject numberBlockPrefab;
	public GameObject starPrefab;
	public GameObject miniStarPrefab;
	public GameObject arrowPrefab;
	public GameObject tooltipPrefab;
	public GameObject bombPrefab;

	public GameObject jetpack;
	public GameObject fireworks;
	public GameObject explosion;
	public TextAsset levelsFile;
	private CameraScrolling cameraScrolling;

	public Material blockMaterial;
	public Material selectedBlockMaterial;
	public Material immobileBlockMaterial;
	public Material pillarMaterial;
	public Material selectedPillarMaterial;
	public Material sphereMaterial;
	public Material selectedSphereMaterial;
	public Material textMaterial;
	public Material selectedTextMaterial;
	public GUISkin guiSkin;

	[System.NonSerialized]
	public static int maxConsecutiveMinZooms = 3;

	//references to sounds
	public AudioClipWithRandomPitch rightSound;
	public AudioClipWithRandomPitch wrongSound;
	public AudioClipWithRandomPitch starSound;
	public AudioClipWithRandomPitch fireworksSound;
	public AudioClipWithRandomPitch smooshSound;

	public AudioSource musicSource;
	public MusicClip[] music;
	
	public void Awake()
	{
		enemyPool = new GameObjectPool(enemyPrefab, 0, null, true);
		enemy2Pool = new GameObjectPool(enemy2Prefab, 0, null, true);
		enemy3Pool = new GameObjectPool(enemy3Prefab, 0, null, true);
		spherePool = new GameObjectPool(spherePrefab, 0, null, false);
		pillarPool = new GameObjectPool(pillarPrefab, 0, null, true);
		blockPool = new GameObjectPool(blockPrefab, 0, null, true);
		movingBlockPool = new GameObjectPool(movingBlockPrefab, 0, null, true);
		spawnBlockPool = new GameObjectPool(spawnBlockPrefab, 0, null, true);
		questionBlockPool = new GameObjectPool(questionBlockPrefab, 0, SetCentralController, true);
		numberBlockPool = new GameObjectPool(numberBlockPrefab, 9, null, true);
		starPool = new GameObjectPool(starPrefab, 1, null, false);
		miniStarPool = new GameObjectPool(miniStarPrefab, 0, null, false);
		arrowPool = new GameObjectPool(arrowPrefab, 1, null, false);
		bombPool = new GameObjectPool(bombPrefab, 1, null, false);
		gravitySwitchPool = new GameObjectPool(gravitySwitchPrefab, 1, null, false);
		tooltipPool = new GameObjectPool(tooltipPrefab, 2, SetCentralController, false);

		plangmanController = (PlangmanController)plangman.GetComponent(typeof(PlangmanController));
		plangmanTrans = plangman.transform;

		levelManager = new LevelManager(levelsFile.text);

		letters = new GameObject[alphabet.Length];
		letterTextMeshes = new Dictionary<GameObject,TextMesh>();
		musicQueue = new Queue<MusicClip>();

		textMaterial.mainTexture.filterMode = FilterMode.Point;
		selectedTextMaterial.mainTexture.filterMode = FilterMode.Point;

		for(int i=0; i<alphabet.Length; i++)
		{
			GameObject newLetter = (GameObject)GameObject.Instantiate(letterPrefab, Vector3.zero, Quaternion.identity);
			Transform childTrans = newLetter.transform;
			TextMesh textMesh = (TextMesh)childTrans.GetComponentInChildren(typeof(TextMesh));
			textMesh.animation.wrapMode = WrapMode.Loop;
			textMesh.text = alphabet[i].ToString();
			newLetter.SetActiveRecursively(false);
			letters[i] = newLetter;
			letterTextMeshes[newLetter] = textMesh;
		}

		host = (HostHelper)GetComponent(typeof(HostHelper));

		menuStyle = guiSkin.GetStyle("Menu");
		instructionsStyle = guiSkin.GetStyle("Instructions");
		storyStyle = guiSkin.GetStyle("Story");
		statsStyle = guiSkin.GetStyle("Stats");

		cameraScrolling = Camera.main.GetComponent(typeof(CameraScrolling)) as CameraScrolling;
		
		if (QualitySettings.GetQualityLevel() == (int)QualityLevel.Fastest)
			QualitySettings.SetQualityLevel((int)QualityLevel.Fast);
		
		ApplyQuality();
		
		StartCoroutine(LoadAssetsAndShowMainMenu());
	}

	public IEnumerator LoadAssetsAndShowMainMenu()
	{
		if (Application.isEditor)
		{
			// check that every word has a story fragment and a hint, and every hint a word
			var words = new HashSet<string>();
			foreach (string[] storyAndWord in StringResources.storyAndWords)
			{
				for (int i = 1; i < storyAndWord.Length; i++)
				{
					string storyWord = storyAndWord[i];
					words.Add(storyWord);
					if (!storyAndWord[0].ToLowerInvariant().Contains(storyWord.ToLowerInvariant()))
						print("WARNING: Word does not exist in story fragment: '" + storyWord + "'");
					if (hints.transform.Find(storyWord) == null)
						print("WARNING: Can't find hint for '" + storyWord + "'");
				}
			}

			int hintCount = 0;
			foreach (Transform child in hints.transform)
			{
				if (!child.name.StartsWith("_") && child.name != "unknown")
				{
					hintCount++;
					if (!words.Contains(child.name.ToLowerInvariant()))
						print("WARNING: Can't find word for hint '" + child.name + "'.");
				}
			}
			print("There are " + hintCount + " hints.");
		}

		yield return new WaitForSeconds(0.04f);
		hints.SetActiveRecursively(false);
		juliet.SetActiveRecursively(false);
		julietDead.SetActiveRecursively(false);
		jetpack.SetActiveRecursively(false);
		ShowMainMenu();
	}

	public virtual void UpdateInstructions()
	{
		instructions = StringResources.getInstructions(showInstructions, currentLevelIndex, host.CanSkipLevel(currentLevelIndex+1), bombs, hasGuessedLetter, hasSkippedLevel, plangmanController.hasCrept);
	}

	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;
		Vector2 screenCenter = new Vector2(Screen.width/2f, Screen.height/2f);
		switch(gameState)
		{
			case GameState.Loading:
				GUI.Label(new Rect(0,0,Screen.width,Screen.height), StringResources.loadingMessage, storyStyle);
				break;
			case GameState.Menu:
				switch(menuState)
				{
					case MenuState.MainMenu:
						GUI.Label(new Rect(screenCenter.x-50, screenCenter.y-75, 100, 50), StringResources.getMainMenu(PlayerPrefsHelper.HasSavedGame()), menuStyle);
						break;
					case MenuState.Credits:
						GUI.Label(new Rect(screenCenter.x-200, screenCenter.y-75, 400, 500), StringResources.credits, menuStyle);
						break;
					case MenuState.Settings:
						GUI.Label(new Rect(screenCenter.x-50, screenCenter.y-75, 100, 50), StringResources.settings, menuStyle);
						break;
				}
				break;
			default: // all other modes
				GUI.Label(new Rect(0,5,Screen.width,150), displayWord);
				GUI.Label(new Rect(Screen.width-165,Screen.height-90,160,90), stats, statsStyle);
				if(IsGameOver())
				{
					GUI.Label(new Rect(5,Screen.height-90,200,90), StringResources.gameOverInstructions, instructionsStyle);

					string gameOverMessage = string.Empty;
					if (gameState == GameState.GameWon)
						gameOverMessage = StringResources.gameWonMessage;
					else
					{
						if (!IsSecondToLastLevel() && !IsLastLevel()) // direct the user that they'll be continuing to the next game
							gameOverMessage = StringResources.gameOverToBeContinuedMessage;

						if (gameTimer.end + 3.5f <= Time.time) // direct the user that they'll restart at the current level if they press "r"
							gameOverMessage = StringResources.gameOverRetryMessage;
					}
					GUI.Label(new Rect(0,Screen.height-120,Screen.width,65), gameOverMessage);
				}
				else if(!string.IsNullOrEmpty(storyFragment))
					GUI.Label(new Rect(0,0,Screen.width,Screen.height), storyFragment, storyStyle);
				else
				{
					GUI.Label(new Rect(5,Screen.height-90,200,90), instructions, instructionsStyle);
					if(!string.IsNullOrEmpty(guessedNumber))
						GUI.Label(new Rect(0,Screen.height-120,Screen.width,65), guessedNumber);
				}
				break;
		}
	}

	public virtual void UpdateStats()
	{
		stats = StringResources.getStats(currentLevelIndex, levelManager.GetNumberOfLevels(), IsLastLevel(), bombs, cameraScrolling.GetZoom(), consecutiveMinZooms);
	}

	public virtual void Update()
	{
		if (musicQueue.Count > 0)
		{
			// remove all but one
			while (musicQueue.Count > 1)
				musicQueue.Dequeue();

			// handle the last entry in the queue
			MusicClip nextClip = musicQueue.Peek();
			if (nextClip == null || nextClip.clip != musicSource.clip || !musicSource.isPlaying)
			{
				musicSource.volume -= (Time.deltaTime * 0.2f);
				if (musicSource.volume <= 0)
				{
					musicQueue.Dequeue();
					musicSource.clip = nextClip.clip;
					musicSource.volume = nextClip.volume;
					musicSource.Play();
				}
			}
			else // we were playing the correct song, so dequeue it
			{
				musicQueue.Dequeue();
				musicSource.volume = nextClip.volume;
			}
		}

		HandleInput();
	}

	public virtual void HandleInput()
	{
		if (lastKeyCommandTime + 0.25f >= Time.time)
			return;

		switch(gameState)
		{
			case GameState.Menu:
				switch(menuState)
				{
					case MenuState.MainMenu:
						if(Input.GetKey("c"))
							menuState = MenuState.Credits;
						else if (Input.GetKey("n"))
						{
							host.LevelComplete(0, 0);
							NewGame();
						}
						else if(Input.GetKey("r"))
							ResumeGame();
						else if(Input.GetKey("s"))
							menuState = MenuState.Settings;
						else if(Input.GetKey("x"))
							Application.Quit();
						else
							return;
						break;

					case MenuState.Settings:
						if(Input.GetKey("m"))
							menuState = MenuState.MainMenu;
						else if (Input.GetKey("q") && !IsOSKeyDown())
							ToggleQuality();
						else if (Input.GetKey("v"))
							ToggleVolume();
						else
							return;
						break;

					case MenuState.Credits:
						if(Input.GetKey("m"))
							menuState = MenuState.MainMenu;
						else
							return;
						break;
				}
				break;
			case GameState.LevelActive:
				if (Input.GetKey("r"))
				{
					StartCoroutine(ResetLevel());
				}
				else if (Input.GetKey(KeyCode.Escape) && storyFragment == null)
				{
					showInstructions = !showInstructions;
					UpdateInstructions();
				}
				else if (Input.GetKey("l") && (host.CanSkipLevel(currentLevelIndex+1) || Application.isEditor))
				{
					hasSkippedLevel = true;
					var newLevel = currentLevelIndex + 1;
					bombs = PlayerPrefsHelper.GetSavedBombs(newLevel, bombsWhenLevelBegan);
					cameraScrolling.TrySetZoom(PlayerPrefsHelper.GetSavedZooms(newLevel, zoomsWhenLevelBegan));
					LoadNextLevel(false);
				}
				else if (Input.GetKey("k") && !IsOSKeyDown() && (currentLevelIndex>0))
				{
					var newLevel = currentLevelIndex - 1;
					bombs = PlayerPrefsHelper.GetSavedBombs(newLevel, bombsWhenLevelBegan);
					cameraScrolling.TrySetZoom(PlayerPrefsHelper.GetSavedZooms(newLevel, zoomsWhenLevelBegan));
					LoadPreviousLevel(false);
				}		
				else if (Input.GetKey("v"))
					ToggleVolume();
				else if (Input.GetKey("m"))
				{
					GameOver();
					ShowMainMenu();
				}
				else if (Application.isEditor)
				{
					 if(Input.GetKey("z")) // temporary zooming in for troubleshooting
					{
						if (cameraScrolling.IsMinZoomed())
							ZoomOut(CameraScrolling.maxZoom);
						else if (cameraScrolling.IsMaxZoomed())
							ZoomIn(CameraScrolling.maxZoom-CameraScrolling.defaultZoom);
						else
							ZoomIn(CameraScrolling.maxZoom);
					}
					else if (Input.GetKey("q"))
						ToggleQuality();
					else
						return;
				}
				else
					return;
				break;

			case GameState.LevelLoading:
			case GameState.LevelComplete:
				if (Input.GetKey(KeyCode.Escape))
				{
					showInstructions = !showInstructions;
					UpdateInstructions();
				}
				else if (Input.GetKey("v"))
					ToggleVolume();
				else
					return;
				break;

			default: // game over modes
				if (IsGameOver())
				{
					if(Input.GetKey("r"))
					{
						if(PlayerPrefsHelper.HasSavedGame())
							ResumeGame();
						else
							NewGame(currentLevelIndex,false);
					}
					else if(Input.GetKey("m"))
						ShowMainMenu();
					else if (Input.GetKey("v"))
						ToggleVolume();
					else
						return;
				}
				else
					return;
				break;
		}

		lastKeyCommandTime = Time.time;
	}

	private static bool IsOSKeyDown() { return (Input.GetKey(KeyCode.LeftWindows) || Input.GetKey(KeyCode.RightWindows) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)); }

	public virtual IEnumerator ResetLevel()
	{
		bombs = bombsWhenLevelBegan;
		cameraScrolling.TrySetZoom(zoomsWhenLevelBegan);
		plangmanController.SetHasJetpack(false);
		plangmanController.SetHasHoverboard(false);
		plangmanController.SetHasJuliet(false);
		LoadCurrentLevel(true,false);
		yield return new WaitForSeconds(1f);
		SpawnTooltip("reset");
	}

	public virtual void PrintDiagnostics()
	{
		Vector3 tooltipPos;
		if (gameState == GameState.Menu)
			tooltipPos = title.transform.position + (Vector3.down*5);
		else
			tooltipPos = GetDefaultTooltipPos();
		SpawnTooltip(host.GetDiagnostics(), tooltipPos);
	}

	public virtual Vector3 GetAlertTooltipPos() { return gameState == GameState.Menu ? title.transform.position + Vector3.up : GetDefaultTooltipPos(); }

	public virtual void ToggleQuality()
	{
		Vector3 tooltipPos = GetAlertTooltipPos();

		if(QualitySettings.GetQualityLevel()==(int)QualityLevel.Fast)
		{
			QualitySettings.SetQualityLevel((int)QualityLevel.Fastest);
			SpawnTooltip("Fastest Quality", tooltipPos);
		}
		else
		{
			QualitySettings.SetQualityLevel((int)QualityLevel.Fast);
			SpawnTooltip("Highest Quality", tooltipPos);
		}
		ApplyQuality();
	}

	public virtual void ApplyQuality()
	{
		int qualityLevel = QualitySettings.GetQualityLevel();
		if (qualityLevel == (int)QualityLevel.Fastest)
		{
			Application.targetFrameRate = 30;
			stars.active = false;
		}
		else
		{
			Application.targetFrameRate = 60;
			stars.active = true;
		}
	}

	public virtual void ToggleVolume()
	{
		Vector3 tooltipPos = GetAlertTooltipPos();

		if(musicSource.mute)
		{
			if (plangman.audio.mute)
			{
				musicSource.mute = !musicSource.mute;
				plangman.audio.mute = !plangman.audio.mute;
				fireworks.audio.mute = !fireworks.audio.mute;
				explosion.audio.mute = !explosion.audio.mute;
				SpawnTooltip("Music and Sfx On", tooltipPos);
			}
			else
			{
				plangman.audio.mute = !plangman.audio.mute;
				fireworks.audio.mute = !fireworks.audio.mute;
				explosion.audio.mute = !explosion.audio.mute;
				SpawnTooltip("Music and Sfx Off", tooltipPos);
			}
		}
		else
		{
			musicSource.mute = !musicSource.mute;
			SpawnTooltip("Music Off", tooltipPos);
		}
	}

	public virtual void GameOver()
	{
		if (IsGameOver()) // an enemy has already triggered this, and we don't want to play it twice!
			return;
		levelTimer.Stop();
		gameTimer.Stop();
		gameState = GameState.GameOver;
		SubmitStats();
		plangmanController.canControl = false;
	}

	public virtual IEnumerator TumbleAll()
	{
		starPool.UnspawnAll();

		int centerX = 18;
		for (int i = 14; i >= 0; i--)
		{
			Action<GameObject> tumbleFunc = delegate(GameObject block) { Tumble(block, centerX-i,centerX+i); };
			foreach (var obj in letters)
				tumbleFunc(obj);
			blockPool.ForEach(tumbleFunc, true);
			movingBlockPool.ForEach(tumbleFunc, true);
			spawnBlockPool.ForEach(tumbleFunc, true);
			numberBlockPool.ForEach(tumbleFunc, true);

			if (i == 1) // looks better to delay this
				yield return new WaitForSeconds(3.5f);
			else
				yield return new WaitForSeconds(0.25f);

			if (gameState != GameState.LevelComplete && !IsGameOver())
			{
				break;
			}
		}
	}

	public virtual string GetDisplayWord(string w)
	{
		stringBuilder.Length = 0;
		for(int i=0; i<w.Length; i++)
		{
			char c = w[i];
			if(c>=alphabet[0] && c<=alphabet[alphabet.Length-1])
				stringBuilder.Append("-");
			else
				stringBuilder.Append(c);
		}

		return stringBuilder.ToString();
	}

	public virtual List<char> GetUniqueLetters(string text)
	{
		var uniqueLetters = new List<char>();
		foreach (char c in text)
		{
			if(alphabet.IndexOf(c) >= 0 && !uniqueLetters.Contains(c))
				uniqueLetters.Add(c);
		}
		return uniqueLetters;
	}

	public virtual int GetDeadZoneY() { return deadZoneY; }

	public virtual Vector3 GetDefaultTooltipPos() { return GetDefaultTooltipPos(1); }

	public virtual Vector3 GetDefaultTooltipPos(int numberOfLines) { return GetDefaultTooltipPos(numberOfLines, true); }

	public virtual Vector3 GetDefaultTooltipPos(int numberOfLines, bool aboveCharacter)
	{
		Vector3 tooltipPos;
		if (aboveCharacter)
		{
			const float lineHeight = 0.35f;
			tooltipPos = plangmanTrans.position + (Vector3.up *(1f+(lineHeight*(numberOfLines-1))));
		}
		else
		{
			tooltipPos = plangmanTrans.position + (Vector3.up) + (Vector3.right * 1.5f);
		}
		return tooltipPos;
	}

	public virtual void SetCentralController(GameObject obj) { obj.SendMessage("SetCentralController", this, SendMessageOptions.DontRequireReceiver); }

	public virtual bool IsGameOver() { return gameState==GameState.Menu || gameState==GameState.GameOver || gameState==GameState.GameWon; }

	public virtual GameState GetGameState() { return gameState; }

	public virtual void StartMusic(int levelIndex)
	{
		for(int i=music.Length-1; i>=0; i--)
		{
			MusicClip newMusicClip = music[i];
			int startLevelIndex = newMusicClip.startLevel - 1;
			if(startLevelIndex<=levelIndex)
			{
				musicQueue.Enqueue(newMusicClip);
				break;
			}
		}
	}

	public virtual void LoadNextLevel(bool doTeleportAnimation)
	{
		if (currentLevelIndex >= levelManager.GetNumberOfLevels()-1) // the final level has been completed; game is now won!
		{
			gameState = GameState.GameWon;
			gameTimer.Stop();
		}
		else
		{
			currentLevelIndex++; // load the next level!
			LoadCurrentLevel(doTeleportAnimation, true);
		}
	}

	public virtual void LoadPreviousLevel(bool doTeleportAnimation)
	{
		if (currentLevelIndex < 1)
			return;
		
		currentLevelIndex--;
		LoadCurrentLevel(doTeleportAnimation, true);
	}

	public virtual void PrintStoryFragment(string newFragment)
	{
		StartCoroutine(PrintStoryFragment(newFragment, 0));
	}

	public virtual IEnumerator PrintStoryFragment(string newFragment, double inputDelay)
	{
		string printedFragment = storyFragment;
		int newFragmentIndex = 0;
		float nextLetterTime = Time.time;
		double inputTime = Time.time + inputDelay;

		while(gameState==GameState.LevelActive || gameState==GameState.LevelLoading)
		{
			if (Time.time >= inputTime && (plangmanController.movement.isMoving || Input.GetButton("Jump") || Input.GetButton("Select") || storyFragment != printedFragment))
				break;
			if(Time.time >= inputTime && Input.GetKey(KeyCode.Escape))
			{
				lastKeyCommandTime = Time.time;
				break;
			}

			if(newFragmentIndex<newFragment.Length)
			{
				if(Time.time>=nextLetterTime)
				{
					printedFragment = printedFragment + newFragment[newFragmentIndex];

					char printedChar = newFragment[newFragmentIndex];
					if (printedChar == '\n' || printedChar == '.')
						nextLetterTime = Time.time + 0.2f + Random.Range(0.0f,0.3f);
					else if (printedChar == ',' || printedChar == ':')
						nextLetterTime = Time.time + 0.1f + Random.Range(0.0f,0.1f);
					else
						nextLetterTime = Time.time + 0.01f + Random.Range(0.0f,0.14f);

					newFragmentIndex++;

					storyFragment = printedFragment;
				}
			}
			yield return new WaitForSeconds(0);
		}

		if (storyFragment == printedFragment)
			storyFragment = null;
	}

	public virtual void LoadCurrentLevel(bool doTeleportAnimation, bool showStoryFragment)
	{
		string levelText = levelManager.GetLevelText(currentLevelIndex); // needed for counting letters

		StartMusic(currentLevelIndex);

		gameState  = GameState.LevelLoading;
		consecutiveMinZooms = 0;
		UpdateStats();
		UpdateInstructions();
		SaveGame();

		bombsWhenLevelBegan = bombs;
		zoomsWhenLevelBegan = cameraScrolling.GetZoom();

		letterGravity = true;
		bool guessedLastAttempt = (rightGuesses.Count > 0) || (wrongGuesses.Count>0);
		rightGuesses.Clear();
		wrongGuesses.Clear();
		falls = 0;

		levelTimer.Start();
		
		consecutiveRightGuesses = 0;

		hints.SetActiveRecursively(false);
		jetpack.active = false;
		juliet.active = false;
		julietDead.active = false;
		enemyPool.UnspawnAll();
		enemy2Pool.UnspawnAll();
		enemy3Pool.UnspawnAll();
		spherePool.UnspawnAll();
		pillarPool.UnspawnAll();
		blockPool.UnspawnAll();
		movingBlockPool.UnspawnAll();
		spawnBlockPool.UnspawnAll();
		questionBlockPool.UnspawnAll();
		numberBlockPool.UnspawnAll();
		starPool.UnspawnAll();
		miniStarPool.UnspawnAll();
		arrowPool.UnspawnAll();
		bombPool.UnspawnAll();
		gravitySwitchPool.UnspawnAll();
		tooltipPool.UnspawnAll();

		// determine the letters
		int rLetterCount = CountOfChar(levelText, 'r');
		int wLetterCount = CountOfChar(levelText, 'w');

		int lLetterCount = CountOfChar(levelText, 'l');

		word = levelManager.GetWord(currentLevelIndex, word, guessedLastAttempt);
		if (Application.isEditor)
			print("Word: " + word);

		var rightLetters = new List<char>();
		var wrongLetters = new List<char>();
		foreach (char c in alphabet)
		{
			if(word.IndexOf(c) >= 0)
				rightLetters.Add(c);
			else
				wrongLetters.Add(c);
		}

		var rList = new List<char>();
		var wList = new List<char>();
		var lList = new List<char>();

		// randomly assign some right letters to rList
		for (int i=0; i<rLetterCount && rightLetters.Count > 0; i++)
		{
			int index = Random.Range(0, rightLetters.Count);
			rList.Add(rightLetters[index]);
			rightLetters.RemoveAt(index);
		}
		// the rest of the right letters will be in lList
		while (rightLetters.Count > 0)
		{
			int index = Random.Range(0, rightLetters.Count);
			lList.Add(rightLetters[index]);
			rightLetters.RemoveAt(index);
		}

		// randomly assign some wrong letters to wList
		for (int i=0; i<wLetterCount && wrongLetters.Count > 0; i++)
		{
			int index = Random.Range(0, wrongLetters.Count);
			wList.Add(wrongLetters[index]);
			wrongLetters.RemoveAt(index);
		}
		// the rest of the wrong letters will be in lList
		while (lList.Count < lLetterCount && wrongLetters.Count > 0)
		{
			int index = Random.Range(0, wrongLetters.Count);
			lList.Add(wrongLetters[index]);
			wrongLetters.RemoveAt(index);
		}

		// turn off all letters (unspawned ones don't get tumbled)
		foreach (GameObject letter in letters)
			letter.SetActiveRecursively(false);

		string[] levelLines = levelText.Split('\n');
		
		// default start at top left
		var charPos = new Vector2(0, 10);

		foreach(string line in levelLines)
		{
			foreach(char c in line)
			{
				PlaceObject(c,charPos,rList,wList,lList);
				charPos.x += 1;
			}

			// carriage return handling
			charPos.x = 0;
			charPos.y -= 1;
		}

		if(rList.Count>0)
			print("WARNING: " + rList.Count + " (r)ight letters were unplaced! Word: '" + word + "'.");

		deadZoneY = (int)charPos.y-10;
		displayWord = GetDisplayWord(word);
		guessedNumber = string.Empty;

		plangman.active = true;
		plangmanController.StartCoroutine(plangmanController.Spawn(doTeleportAnimation));
		plangmanController.SetHasJetpack(false);
		plangmanController.SetHasHoverboard(false);
		plangmanController.SetHasJuliet(false);

		if (showStoryFragment)
		{
			if (currentLevelIndex > 0 && currentLevelIndex < StringResources.storyAndWords.Length && StringResources.storyAndWords[currentLevelIndex-1][0] != null)
			{
				string lastStoryFragment = StringResources.storyAndWords[currentLevelIndex-1][0];
				storyFragment = string.Empty;
				if (currentLevelIndex > 1)
					storyFragment = StringResources.storyAndWords[currentLevelIndex - 2][0] + "\n\n";
				PrintStoryFragment(lastStoryFragment);
			}
			else
				storyFragment = null;
		}
	}

	public virtual void PlaceRandomLetter(List<char> chars, char defaultIfEmpty, Vector2 pos)
	{
		if(chars.Count==0)
		{
			if (Application.isEditor)
				print("WARNING: ran out of letters for word '" + word + "'; using " + defaultIfEmpty + " instead.");
			PlaceBlock(defaultIfEmpty, pos);
		}
		else
		{
			int index = Random.Range(0, chars.Count);
			char c = chars[index];
			chars.RemoveAt(index);
			PlaceLetter(c, pos);
		}
	}

	public virtual void PlaceObject(char c, Vector2 pos, List<char> rList, List<char> wList, List<char> lList)
	{
		if(c=='r')
			PlaceRandomLetter(rList, '#', pos);
		else if(c=='w')
			PlaceRandomLetter(wList, '#', pos);
		else if(c=='l')
			PlaceRandomLetter(lList, '#', pos);
		else if(c=='n')
			PlaceNumberBlocks(pos);
		else
			PlaceBlock(c, pos);
	}

	public virtual int CountOfChar(string text, char c)
	{
		int count = 0;
		foreach(char tc in text)
		{
			if(c==tc)
				count++;
		}
		return count;
	}

	public virtual void PlaceNumberBlocks(Vector2 pos)
	{
		for(int i=0; i<9; i++)
		{
			float xPos = pos.x - 4 + i;
			GameObject newNumberBlock = numberBlockPool.Spawn(new Vector3(xPos, pos.y, 0), Quaternion.identity);
			Transform child = newNumberBlock.transform.Find("Text");
			TextMesh childText = (TextMesh)child.GetComponentInChildren(typeof(TextMesh));
			childText.text = (i+1).ToString();
			childText.animation.wrapMode = WrapMode.Loop;
			child.animation.Play();
			child.animation.Rewind();
			StartCoroutine(StopAnimation(child));
			Freeze(newNumberBlock);
			newNumberBlock.renderer.material = blockMaterial;
			child.renderer.material = textMaterial;
		}
	}

	public virtual void PlaceBlock(char c, Vector2 pos)
	{
		if(c=='@')
		{
			plangmanController.spawnPoint.position = new Vector3(pos.x, pos.y+0.1f, 0);
		}
		else if(c==';')
		{
			julietDead.rigidbody.isKinematic = false;
			julietDead.rigidbody.useGravity = true;
			julietDead.active = true;
			Vector2 textureOffset = julietDead.transform.renderer.material.mainTextureOffset;
			textureOffset.x = 0;
			julietDead.transform.renderer.material.mainTextureOffset = textureOffset;
			julietDead.transform.position = new Vector3(pos.x, pos.y+0.55f, -0.5f);
			Vector3 velocity = julietDead.rigidbody.velocity;
			velocity.y = 0;
			julietDead.rigidbody.velocity = velocity;
		}
		else if(c==':')
		{
			juliet.transform.position = pos;
			StartCoroutine(SpawnJuliet());
		}
		else if(c=='$')
		{
			jetpack.active = true;
			jetpack.transform.position = new Vector3(pos.x, pos.y+0.1f, 0);
		}
		else if(c=='?')
			PlaceQuestionBlock(pos, true);
		else if(c=='¿')
			PlaceQuestionBlock(pos, false);
		else if(c=='£')
			PlaceJetpackQuestionBlock(pos, true);
		else if(c=='¥')
			PlaceJetpackQuestionBlock(pos, false);
		else if(c=='¡')
			PlaceBombQuestionBlock(pos, true);
		else if(c=='ß')
			PlaceBombQuestionBlock(pos, false);
		else if(c=='h')
			PlaceHoverboardQuestionBlock(pos, true);
		else if(c=='0')
		{
			GameObject sphere = spherePool.Spawn(new Vector3(pos.x, pos.y, 0), Quaternion.identity);
			Freeze(sphere);
			sphere.animation.Play();
			sphere.transform.renderer.material = sphereMaterial;
		}
		else if(c=='|' || c=='_')
		{
			Quaternion rot = Quaternion.identity;
			if(c=='_')
				rot = Quaternion.Euler(0, 0, 90);
			GameObject pillar = pillarPool.Spawn(new Vector3(pos.x, pos.y, 0), rot);
			Freeze(pillar);
			pillar.transform.renderer.material = pillarMaterial;
		}
		else if(c=='#')
		{
			GameObject newBlock = blockPool.Spawn(new Vector3(pos.x, pos.y, 0), Quaternion.identity);
			Freeze(newBlock);
			newBlock.transform.renderer.material = blockMaterial;
		}
		else if(c=='%')
		{
			GameObject newBlock = spawnBlockPool.Spawn(new Vector3(pos.x, pos.y, 0), Quaternion.identity);
			Freeze(newBlock);
		}
		else if(c=='\\')
		{
			gravitySwitchPool.Spawn(new Vector3(pos.x, pos.y, 0), gravitySwitchPrefab.transform.rotation);
		}
		else if("123456789".Contains(c.ToString()))
		{
			GameObject newBlock = movingBlockPool.Spawn(new Vector3(pos.x, pos.y, 0), Quaternion.identity);
			Freeze(newBlock);
			newBlock.transform.renderer.material = blockMaterial;
			MovingBlock block = (MovingBlock)newBlock.GetComponent(typeof(MovingBlock));
			block.height = Int32.Parse(c.ToString());
		}
		else if(c=='*')
		{
			starPool.Spawn(new Vector3(pos.x, pos.y, 0), starPrefab.transform.rotation);
		}
		else if(c=='+')
		{
			miniStarPool.Spawn(new Vector3(pos.x, pos.y, 0), miniStarPrefab.transform.rotation);
		}
		else if(c=='<')
		{
			arrowPool.Spawn(new Vector3(pos.x, pos.y, 2), arrowPrefab.transform.rotation);
		}
		else if(c=='>')
		{
			arrowPool.Spawn(new Vector3(pos.x, pos.y, 2), arrowPrefab.transform.rotation * Quaternion.Euler(0,180,0));
		}
		else if(c=='^')
		{
			arrowPool.Spawn(new Vector3(pos.x, pos.y, 2), arrowPrefab.transform.rotation * Quaternion.Euler(0,0,270));
		}
		else if(c=='v')
		{
			arrowPool.Spawn(new Vector3(pos.x, pos.y, 2), arrowPrefab.transform.rotation * Quaternion.Euler(0,0,90));
		}
		else if(c=='!')
		{
			bombPool.Spawn(new Vector3(pos.x, pos.y, 0), bombPrefab.transform.rotation);
		}
		else if(c=='}')
		{
			GameObject newEnemy = enemyPool.Spawn(new Vector3(pos.x, pos.y, 0), enemyPrefab.transform.rotation);
			EnemyController newEnemyController = (EnemyController)newEnemy.GetComponent(typeof(EnemyController));
			newEnemyController.Spawn(this);
		}
		else if(c=='{')
		{
			GameObject newEnemy = enemy2Pool.Spawn(new Vector3(pos.x, pos.y, 0), enemy2Prefab.transform.rotation);
			EnemyController newEnemyController = (EnemyController)newEnemy.GetComponent(typeof(EnemyController));
			newEnemyController.Spawn(this);
		}
		else if(c==']')
		{
			GameObject newEnemy = enemy3Pool.Spawn(new Vector3(pos.x, pos.y-0.3f, 0), enemy3Prefab.transform.rotation);
			EnemyController newEnemyController = (EnemyController)newEnemy.GetComponent(typeof(EnemyController));
			newEnemyController.Spawn(this);
		}
	}

	public virtual void PlaceQuestionBlock(Vector2 pos, bool showQuestionMark) { PlaceQuestionBlock(pos, showQuestionMark, false, true, false); }
	public virtual void PlaceJetpackQuestionBlock(Vector2 pos, bool showQuestionMark) { PlaceQuestionBlock(pos, showQuestionMark, true, false, false); }
	public virtual void PlaceHoverboardQuestionBlock(Vector2 pos, bool showQuestionMark) { PlaceQuestionBlock(pos, showQuestionMark, false, false, false, true); }
	public virtual void PlaceBombQuestionBlock(Vector2 pos, bool showQuestionMark) { PlaceQuestionBlock(pos, showQuestionMark, false, false, true); }
	public virtual void PlaceQuestionBlock(Vector2 pos, bool showQuestionMark, bool hasJetpack, bool hasZooms, bool hasBomb) { PlaceQuestionBlock(pos, showQuestionMark, hasJetpack, hasZooms, hasBomb, false); }
	public virtual void PlaceQuestionBlock(Vector2 pos, bool showQuestionMark, bool hasJetpack, bool hasZooms, bool hasBomb, bool hasHoverboard)
	{
		var questionBlock = questionBlockPool.Spawn(new Vector3(pos.x, pos.y, 0), Quaternion.identity);
		var qb = (questionBlock.GetComponent("QuestionBlock") as QuestionBlock);
		qb.StartCoroutine(qb.ShowQuestionMark(showQuestionMark));
		if (hasJetpack)
			qb.hasJetpack = true;
		else if (hasZooms)
			qb.zooms = Random.Range(1, 6);
		else if (hasBomb)
			qb.bombs = 1;
		else if (hasHoverboard)
			qb.hasHoverboard = true;
	}

	public virtual void PlaceLetter(char c, Vector2 pos)
	{
		int index = alphabet.IndexOf(c);
		if(index>-1)
		{
			GameObject letter = letters[index];
			letter.SetActiveRecursively(true);
			letter.transform.position = new Vector3(pos.x, pos.y, 0);
			letter.transform.rotation = Quaternion.identity;
			Transform child = letter.transform.Find("Text");
			child.animation.Play();
			child.animation.Rewind();

			StartCoroutine(StopAnimation(child));			
			Freeze(letter);
			letter.renderer.material = blockMaterial;
			child.renderer.material = textMaterial;
		}
	}

	public virtual void Freeze(GameObject block)
	{
		Rigidbody blockRb = block.rigidbody;
		blockRb.useGravity = false;
		blockRb.isKinematic = true;
		if (block.tag == letterPrefab.tag) // unlock only letters rotation
			UnfreezeRotation(blockRb);
	}

	public virtual void UnfreezeRotation(Rigidbody block) { block.constraints &= ~(RigidbodyConstraints.FreezeRotationZ); }

	public virtual void FreezeRotation(Rigidbody block) { block.constraints |= RigidbodyConstraints.FreezeRotationZ; }

	public virtual void ResumeGame()
	{
		bool resuming = true;
		int savedLevel = 0;
		if(PlayerPrefsHelper.HasSavedGame())
		{
			savedLevel = PlayerPrefsHelper.GetSavedLevel();
			bombs = PlayerPrefsHelper.GetSavedBombs();
			cameraScrolling.TrySetZoom(PlayerPrefsHelper.GetSavedZooms());
			plangmanController.SetHasJetpack(false);
			plangmanController.SetHasHoverboard(false);
			plangmanController.SetHasJuliet(false);
		}
		else
		{
			savedLevel = 0;
			resuming = false;
		}
		NewGame(savedLevel, resuming);
	}

	public virtual void NewGame() { NewGame(0,false); }

	public virtual void NewGame(int levelIndex, bool resuming)
	{
		gameTimer.Start();

		if(gameState==GameState.Menu)
		{
			title.SetActiveRecursively(false);
			cameraScrolling.SetTarget(plangmanTrans, resuming);
		}

		if(!resuming)
		{
			bombs = 0;
			plangmanController.SetHasJetpack(false);
			plangmanController.SetHasHoverboard(false);
			plangmanController.SetHasJuliet(false);
			cameraScrolling.ResetZoom();
		}

		bombsWhenLevelBegan = bombs;
		zoomsWhenLevelBegan = cameraScrolling.GetZoom();

		currentLevelIndex = levelIndex;
		LoadCurrentLevel(true, true);
	}

	public virtual void OnPlayerFall()
	{
		if (IsGameOver()) // kill off the player and don't try to spawn!
		{
			plangman.SetActiveRecursively(false);
		}
		else if (gameState != GameState.LevelComplete) // spawn back at the original position
		{
			falls++;

			if (consecutiveMinZooms + 1 > maxConsecutiveMinZooms)
				StartCoroutine(ResetLevel());
			else
			{
				plangmanController.StartCoroutine(plangmanController.Spawn(false));
				ZoomIn(1);
			}
		}
	}

	public virtual void OnPlayerHitEnemy(GameObject enemy)
	{
		if (!plangman.active || !plangmanController.canControl)
			return;
		
		if (IsGameOver())
		{
			plangman.SetActiveRecursively(false);
		}
		else if (gameState != GameState.LevelComplete)
		{
			ZoomIn(1);
			plangmanController.StartCoroutine(plangmanController.OnHitEnemy());
		}
	}

	public virtual void OnPlayerHitEnemyComplete()
	{
		if (IsGameOver())
		{
			plangman.SetActiveRecursively(false);
		}
		else if (gameState != GameState.LevelComplete)
		{
			if (consecutiveMinZooms > maxConsecutiveMinZooms)
				StartCoroutine(ResetLevel());
			else
				plangmanController.StartCoroutine(plangmanController.Spawn(false));
		}
	}

	public virtual void OnPlayerHitMinZoom()
	{
		if (!plangman.active || !plangmanController.canControl)
			return;
		
		if (IsGameOver()) // kill off the player and don't try to spawn!
		{
			plangman.SetActiveRecursively(false);
		}
		else if (gameState != GameState.LevelComplete)
		{
			plangmanController.StartCoroutine(plangmanController.OnHitMinZoom());
		}
	}

	public virtual void OnPlayerHitMinZoomComplete()
	{
		if (IsGameOver()) // kill off the player and don't try to spawn!
		{
			plangman.SetActiveRecursively(false);
		}
		else if (gameState != GameState.LevelComplete) // spawn back at the original position
		{
			if (consecutiveMinZooms > maxConsecutiveMinZooms)
				StartCoroutine(ResetLevel());
			else
				plangmanController.StartCoroutine(plangmanController.Spawn(false));
		}
	}

	public virtual void OnPlayerHitGravitySwitch(GameObject gravitySwitch)
	{
		if (gravitySwitchPool.Unspawn(gravitySwitch))
		{
			letterGravity = !letterGravity;

			string letterGravityString = letterGravity ? "on" : "off";
			starSound.Play(plangman.audio);
			SpawnTooltip("letter gravity\n" + letterGravityString);

			// go through all letters and set useGravity on them
			foreach(GameObject letter in letters)
			{
				letter.rigidbody.useGravity = letterGravity;
				if (letterGravity)
					UnfreezeRotation(letter.rigidbody);
				else
					FreezeRotation(letter.rigidbody);
			}
		}
	}

	public virtual void OnPlayerHitStar(GameObject star)
	{
		if(starPool.Unspawn(star))
		{
			if (IsGameOver())
				return;
			
			SpawnTooltip("clue\nrevealed...");
			Vector3 pos = star.transform.position;
			Transform child = hints.transform.Find(word);
			if(child==null)
				child = hints.transform.Find("unknown");
			hints.transform.position = new Vector3(pos.x, pos.y+3, hints.transform.position.z);
			hints.active = true;
			child.gameObject.SetActiveRecursively(true);
			starSound.Play(plangman.audio);
			if(IsSecondToLastLevel())
				ShowWizardsLetter();
		}
	}

	public virtual void ShowWizardsLetter()
	{
		storyFragment = StringResources.wizardsLetterPart1;
		StartCoroutine(PrintStoryFragment(StringResources.wizardsLetterPart2, 2));
	}

	public virtual void OnPlayerHitMiniStar(GameObject miniStar)
	{
		if(miniStarPool.Unspawn(miniStar))
		{
			if (IsGameOver())
				return;
			starSound.Play(plangman.audio);
			ZoomOut(1);
		}
	}

	public virtual void OnPlayerHitBomb(GameObject bomb)
	{
		if(bombPool.Unspawn(bomb))
		{
			if (IsGameOver())
				return;
			AddBomb();
		}
	}

	public virtual void AddBomb()
	{
		starSound.Play(plangman.audio);
		bombs++;
		SpawnTooltip("+1 bomb");
		UpdateStats();
		UpdateInstructions();
	}

	public virtual void OnPlayerDestroyBlock(RaycastHit hit)
	{
		if (gameState != GameState.LevelActive)
			return;
		if (bombs <= 0)
			return;

		Transform trans = hit.transform;
		string tag = trans.tag;
		bool destroyed = false;

		if (tag == blockPrefab.tag)
			destroyed = blockPool.Unspawn(trans.gameObject);
		else if (!trans.rigidbody.isKinematic && tag == letterPrefab.tag)
		{
			var letterGO = trans.gameObject;
			destroyed = letterGO.active;
			letterGO.SetActiveRecursively(false); // unspawn, but don't return to pool
		}
		else if (tag == movingBlockPrefab.tag)
			destroyed = movingBlockPool.Unspawn(trans.gameObject);
		else if (tag == pillarPrefab.tag)
			destroyed = pillarPool.Unspawn(trans.gameObject);
		else if (tag == spherePrefab.tag)
			destroyed = spherePool.Unspawn(trans.gameObject);
		else if (tag == letterPrefab.tag)
		{
			TextMesh textMesh = letterTextMeshes[ trans.gameObject];
			if (textMesh)
			{
				String letter = textMesh.text;
				if(rightGuesses.ContainsKey(letter)) // right letter
					SpawnTooltip(StringResources.bombIndestructableLetterMessage);
				else // unselected letter
					SpawnTooltip(StringResources.bombUnselectedLetterMessage);
			}
			else
				SpawnTooltip(StringResources.bombIndestructableItemMessage);
		}
		else
			SpawnTooltip(StringResources.bombIndestructableItemMessage);

		if (destroyed)
		{
			bombs--;
			CreateExplosionForce(trans.position, 3, 750);
			ShowExplosion(trans.position);
			UpdateStats();
			UpdateInstructions();
		}
	}

	public virtual void ShowExplosion(Vector3 pos)
	{
		explosion.transform.position = pos;
		fireworksSound.Play(explosion.audio);
		explosion.particleEmitter.Emit();
	}

	public virtual void CreateExplosionForce(Vector3 pos, float explosionRadius, float explosionForce)
	{
		Collider[] colliders = Physics.OverlapSphere(pos, explosionRadius);
		var alreadyAffectedRigidBodies = new List<Rigidbody>();
		foreach(Collider hit in colliders)
		{
			if (hit == null)
				continue;

			Rigidbody rb = hit.rigidbody;
			if (rb == null && hit.transform.parent != null && hit.transform.parent.rigidbody != null)
				rb = hit.transform.parent.rigidbody;
			if (rb && !rb.isKinematic && !alreadyAffectedRigidBodies.Contains(rb))
			{
				rb.AddExplosionForce(explosionForce, pos, explosionRadius, 1);
				alreadyAffectedRigidBodies.Add(rb);
			}
			else if (hit.gameObject.tag == enemyPrefab.tag || hit.gameObject.tag == enemy2Prefab.tag || hit.gameObject.tag == enemy3Prefab.tag)
				OnEnemySmash(hit.gameObject, false);
		}
	}

	public virtual void Unfreeze(Rigidbody blockRb)
	{
		blockRb.isKinematic = false;
		blockRb.useGravity = true;
	}

	public virtual void OnPlayerSelectBlock(RaycastHit hit)
	{
		if (gameState != GameState.LevelActive)
			return;

		Rigidbody blockRb = hit.rigidbody;
		if (!blockRb.isKinematic)
			return;

		Transform trans = hit.transform;
		string tag = trans.tag;

	    if(tag==blockPrefab.tag || tag==movingBlockPrefab.tag || tag==pillarPrefab.tag)
		{
			Unfreeze(blockRb);
			if(tag==blockPrefab.tag || tag==movingBlockPrefab.tag)
				trans.renderer.material = selectedBlockMaterial;
			else
				trans.renderer.material = selectedPillarMaterial;
		}
		else if(tag==spherePrefab.tag)
		{
			trans.animation.Stop();
			Unfreeze(blockRb);
			trans.renderer.material = selectedSphereMaterial;
		}
		else if(tag==questionBlockPrefab.tag)
		{
			var qb = (trans.GetComponent("QuestionBlock") as QuestionBlock);
			if(qb.TryGetJetpack())
				plangmanController.SetHasJetpack(true);
			else if(qb.TryGetBomb())
				AddBomb();
			else if(qb.TryGetHoverboard())
			{
				plangmanController.SetHasHoverboard(true);
				host.GotHoverboard();
			}
			else
			{
				int zooms = qb.TryGetZooms();
				if(zooms>0)
				{
					starSound.Play(plangman.audio);
					ZoomOut(zooms);
				}
			}
		}
		else if(tag=="Number")
		{
			TextMesh textMesh = (TextMesh)trans.GetComponentInChildren(typeof(TextMesh));
			if(textMesh)
			{
				String c = textMesh.text;
				if(!guessedNumber.Contains(c) && guessedNumber!="26")
				{
					guessedNumber = guessedNumber + c;

					if(guessedNumber=="26")
						StartCoroutine(LevelComplete());

					trans.renderer.material = immobileBlockMaterial;
					Transform child = trans.Find("Text");
					child.animation.Play();
					rightSound.Play(plangman.audio);
				}
			}
		}
		else if(tag==letterPrefab.tag)
		{
			GuessLetter(trans);
		}		
	}

	public virtual void GuessLetter(Transform letterTrans)
	{
		TextMesh textMesh = letterTextMeshes[ letterTrans.gameObject];

		if(textMesh)
		{
			String letter = textMesh.text;
			if(word.Contains(letter))
			{
				if(!rightGuesses.ContainsKey(letter))
				{
					if (!hasGuessedLetter)
					{
						hasGuessedLetter = true;
						UpdateInstructions();
					}
					rightSound.Play(plangman.audio);
					letterTrans.renderer.material = immobileBlockMaterial;
					rightGuesses[letter] = letter;
					consecutiveRightGuesses = Mathf.Max(1, consecutiveRightGuesses+1);
					if (consecutiveRightGuesses > 1)
						ZoomOut(2);
					else
						ZoomOut(1);
					Transform child = letterTrans.Find("Text");
					child.animation.Play();
					stringBuilder.Length = 0;
					for(int j=0; j<word.Length; j++)
					{
						if(word[j]==letter[0])
							stringBuilder.Append(letter);
						else
							stringBuilder.Append(displayWord[j]);
					}
					displayWord = stringBuilder.ToString();
					if (word == displayWord && gameState == GameState.LevelActive && !IsSecondToLastLevel())
						StartCoroutine(LevelComplete());
				}
			}
			else if(!wrongGuesses.ContainsKey(letter))
			{
				wrongSound.Play(plangman.audio);
				letterTrans.renderer.material = selectedBlockMaterial;
				textMesh.renderer.material = selectedTextMaterial;
				wrongGuesses[letter] = letter;
				Unfreeze(letterTrans.rigidbody);
				letterTrans.rigidbody.useGravity = letterGravity;

				// zoom in
				consecutiveRightGuesses = Mathf.Min(-1, consecutiveRightGuesses-1);
				bool atMinZoom;
				if (consecutiveRightGuesses < -1)
					atMinZoom = !ZoomIn(2);
				else
					atMinZoom = !ZoomIn(1);
				if (atMinZoom)
					OnPlayerHitMinZoom();
			}
		}
	}

	public virtual void ZoomOut(int units) { ZoomOut(units, GetDefaultTooltipPos()); }

	public virtual void ZoomOut(int units, Vector3 tooltipPos)
	{
		consecutiveRightGuesses = Mathf.Max(consecutiveRightGuesses, 0);
		consecutiveMinZooms = 0;

		if (cameraScrolling.TryZoomOut(units))
		{
			string zoomOutMessage = "zoom out";
			if (units > 1)
				zoomOutMessage += "\nx" + units;

			SpawnTooltip(zoomOutMessage, tooltipPos);
		}
		else
		{
			SpawnTooltip("max zoom\nreached", tooltipPos);
		}

		UpdateStats();
	}

	public virtual bool ZoomIn(int units)
	{
		consecutiveRightGuesses = Mathf.Min(0, consecutiveRightGuesses);
		bool result;

		if (cameraScrolling.TryZoomIn(units))
		{
			string zoomInMessage = "zoom in";
			if(units>1)
				zoomInMessage += "\nx" + units;

			SpawnTooltip(zoomInMessage);
			UpdateStats();
			result = true;
		}
		else
		{
			consecutiveMinZooms++;
			if (consecutiveMinZooms > maxConsecutiveMinZooms)
				SpawnTooltip("resetting!");
			else if (consecutiveMinZooms > 1)
				SpawnTooltip("reset in\n" + (maxConsecutiveMinZooms + 1 - consecutiveMinZooms));
			else
				SpawnTooltip("min zoom\nreached");
			UpdateStats();
			result = false;
		}

		return result;
	}

	public virtual IEnumerator LevelComplete()
	{
		gameState = GameState.LevelComplete;
		levelTimer.Stop();
		SubmitStats();

		if (IsSecondToLastLevel())
		{
			ShowFireworks();
			ZoomOut(26);
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(TumbleAll());
			int levelIndex = currentLevelIndex;
			while (plangmanTrans.position.y >= GetDeadZoneY() && currentLevelIndex == levelIndex)
				yield return new WaitForSeconds(0.1f);

			if (plangmanTrans.position.y < GetDeadZoneY() && currentLevelIndex == levelIndex &&
			    gameState == GameState.LevelComplete && plangmanController.canControl)
			{
				GameOver();
				yield break;
			}			
		}
		else
		{
			ShowFireworks();
			plangmanController.StartCoroutine(plangmanController.Unspawn(true));
		}

		yield return new WaitForSeconds(0.5f);

		StartMusic(currentLevelIndex+1);
	}

	public virtual IEnumerator OnPlayerHitDeadJuliet()
	{
		if(!IsGameOver() && !plangmanController.GetHasJuliet() && plangman.transform.position.y > julietDead.transform.position.y-0.25f && plangman.transform.position.x <= julietDead.transform.position.x+0.5f && plangman.transform.position.x >= julietDead.transform.position.x-0.5f)
		{
			plangmanController.SetHasJuliet(true);
			gameState = GameState.LevelComplete;
			Vector2 textureOffset = julietDead.transform.renderer.material.mainTextureOffset;
			textureOffset.x = 0.5f;
			julietDead.transform.renderer.material.mainTextureOffset = textureOffset;
			julietDead.rigidbody.isKinematic = true;
			julietDead.rigidbody.useGravity = false;
			wrongSound.Play(plangman.audio);
			ZoomIn(26);
			plangmanController.SetControllable(false);
			yield return new WaitForSeconds(1f);
			plangmanController.StartCoroutine(plangmanController.Unspawn(true));
		}
	}

	public virtual bool IsSecondToLastLevel() { return currentLevelIndex == levelManager.GetNumberOfLevels()-2; }
	public virtual bool IsLastLevel() { return currentLevelIndex == levelManager.GetNumberOfLevels()-1; }

	public virtual void UnspawnDeadJuliet() { if(julietDead.active) StartCoroutine(DoSpawnAnimation(julietDead, 11)); }

	public virtual IEnumerator SpawnJuliet()
	{
		juliet.active = false;
		yield return new WaitForSeconds(1);
		StartCoroutine(DoSpawnAnimation(juliet, 7));
	}

	public IEnumerator DoSpawnAnimation(GameObject julietObj, int iterations)
	{
		float delay = 0.07f;
		for(int i=0; i<iterations; i++)
		{
			julietObj.active = !julietObj.active;
			yield return new WaitForSeconds(delay);
		}
	}

	public virtual void ShowFireworks()
	{
		fireworks.transform.position = new Vector3(plangmanTrans.position.x, plangmanTrans.position.y+8, fireworks.transform.position.z);
		fireworksSound.Play(fireworks.audio);
		fireworks.particleEmitter.Emit();
	}

	public virtual void SaveGame() { PlayerPrefsHelper.SaveGame(currentLevelIndex, bombs, cameraScrolling.GetZoom()); }

	public virtual void SubmitStats()
	{
		if (gameState == GameState.LevelComplete)
			host.LevelComplete(currentLevelIndex + 1, levelTimer.ElapsedMilliseconds());
	}

	public virtual void OnPlayerSpawn() { gameState = GameState.LevelActive; }

	public virtual IEnumerator OnPlayerUnspawnComplete()
	{
		if(IsSecondToLastLevel())
		{
			cameraScrolling.SetTarget(null, true);
			plangmanController.MoveTo(plangmanTrans.position + new Vector3(10,0,0));
			julietDead.rigidbody.isKinematic = false;
			julietDead.rigidbody.useGravity = true;
			yield return new WaitForSeconds(3f);
		}

		yield return new WaitForSeconds(1f);
		LoadNextLevel(true);
		if (IsLastLevel())
			cameraScrolling.SetTarget(plangmanTrans, true);
	}

	public virtual void ShowMainMenu()
	{
		musicQueue.Enqueue(music[0]);

		gameState = GameState.Menu;
		menuState = MenuState.MainMenu;
		hints.SetActiveRecursively(false);
		title.SetActiveRecursively(true);
		cameraScrolling.SetTarget(title.transform, false);
	}

	public virtual void SpawnTooltip(string message) { SpawnTooltip(message, GetDefaultTooltipPos()); }

	public virtual void SpawnTooltip(string message, Vector3 tooltipPos)
	{
		var tooltip = tooltipPool.Spawn(tooltipPos, Quaternion.identity);
		var tooltipTextMesh = (TextMesh)tooltip.GetComponent(typeof(TextMesh));

#if !UNITY_IPHONE
		tooltip.renderer.material.mainTexture.filterMode = FilterMode.Point;
#endif
		tooltipTextMesh.text = message;
	}

	public virtual IEnumerator StopAnimation(Transform txt)
	{
		yield return new WaitForSeconds(0.1f);
		txt.animation.Stop();
	}

	public virtual void Tumble(GameObject obj, int lessThanX, int greaterThanX)
	{
		if (obj.rigidbody.isKinematic && (obj.transform.position.x <= lessThanX || obj.transform.position.x >= greaterThanX))
		{
			Unfreeze(obj.rigidbody);
		}
	}

	public virtual void UnspawnTooltip(GameObject tooltip) { tooltipPool.Unspawn(tooltip); }

	public virtual bool UnspawnEnemy(GameObject enemy)
	{
		// should call pool.Unspawn ONLY but we want to play the sound OUTSIDE of the pool logic
		var tag = enemy.tag;
		if(tag==enemyPrefab.tag)
			return enemyPool.Unspawn(enemy);
		else if(tag==enemy2Prefab.tag)
			return enemy2Pool.Unspawn(enemy);
		else if(tag==enemy3Prefab.tag)
			return enemy3Pool.Unspawn(enemy);
		else return false;
	}

	public virtual bool OnEnemySmash(GameObject enemy, bool playSound)
	{
		Vector3 enemyPosition = enemy.transform.position;
		if (UnspawnEnemy(enemy))
		{
			if (playSound)
				smooshSound.Play(plangman.audio);
			ZoomOut(1, enemyPosition);
			SpawnTooltip("-1 enemy");
			return true;
		}
		else return false;
	}

	public PlangmanController plangmanController;
	private Transform plangmanTrans;

	/////////////////////////////////////


	private int deadZoneY;

	private LevelManager levelManager;
	private int currentLevelIndex;

	private string word;
	private string displayWord;

	private string guessedNumber;

	private int consecutiveRightGuesses;
	private int consecutiveMinZooms;

	private Hashtable rightGuesses = new Hashtable();
	private Hashtable wrongGuesses = new Hashtable();

	private int falls;
	private int bombs;

	private bool letterGravity = true;

	// how many bombs we had at the beginning of the current level
	private int bombsWhenLevelBegan;
	private int zoomsWhenLevelBegan;

	private string alphabet = "abcdefghijklmnopqrstuvwxyz";
	private GameObject[] letters;
	private Dictionary<GameObject,TextMesh> letterTextMeshes; 

	private GameObjectPool enemyPool;
	private GameObjectPool enemy2Pool;
	private GameObjectPool enemy3Pool;
	private GameObjectPool spherePool;
	private GameObjectPool pillarPool;
	private GameObjectPool blockPool;
	private GameObjectPool movingBlockPool;
	private GameObjectPool spawnBlockPool;
	private GameObjectPool questionBlockPool;
	private GameObjectPool numberBlockPool;
	private GameObjectPool starPool;	
	private GameObjectPool miniStarPool;
	private GameObjectPool arrowPool;
	private GameObjectPool bombPool;
	private GameObjectPool gravitySwitchPool;
	private GameObjectPool tooltipPool;

	private StringBuilder stringBuilder = new StringBuilder();

	private GameState gameState = GameState.Loading;
	private MenuState menuState = MenuState.MainMenu;

	private float lastKeyCommandTime;

	private bool showInstructions = true;

	private Queue<MusicClip> musicQueue = new Queue<MusicClip>();

	private string instructions;
	private string stats;
	private string storyFragment;

	private bool hasGuessedLetter;
	private bool hasSkippedLevel;

	private GameTimer gameTimer = new GameTimer();
	private GameTimer levelTimer = new GameTimer();

	private HostHelper host;
	private GUIStyle menuStyle, instructionsStyle, storyStyle, statsStyle;


}
