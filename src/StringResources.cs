/*
 * Holds the game's fixed on-screen text as static strings and builds the changing HUD texts from
 * game values passed in. getMainMenu picks one of four fixed menu texts. getInstructions and
 * getStats build multi-line text in one shared static StringBuilder, which they clear first, so no
 * call carries text over from an earlier one. When some optional lines are left out, these two
 * methods insert a blank line at the start instead, so the text keeps the same number of lines.
 * storyAndWords pairs each story passage with words taken from it.
 */
using UnityEngine;
using System.Text;

[System.Serializable]
public class StringResources
{
	/// <summary>
	/// Starts empty and holds no loading text until something assigns it.
	/// </summary>
	public static string loadingMessage = string.Empty;
	public static string credits 										= 	"Story, art, audio, design, and programming\n"+
																			"by Sollanor von Solrivo\n\n"+
																			"Run animation by JM Taltatix.\n"+
																			"Some artwork based on images\n"+
																			"in the Public Domain.\n\n"+
																			"v1.6.2\n"+
																			"(c) von Solrivo Creative LLC\n\n\n"+
																			"Main Menu = M";
	public static string settings										= 	"Settings\n\nVolume = V\nQuality = Q\n\n\nMain Menu = M";
	public static string gameOverInstructions							= 	"\n\n\nRetry Level = R\nMain Menu = M";
	public static string gameOverToBeContinuedMessage					= 	"to be continued...";
	public static string gameOverRetryMessage							= 	"press r to retry\nlevel";
	public static string gameWonMessage									= 	"the end";
	public static string bombIndestructableItemMessage					= 	"I can't blow\nthis up.";
	public static string bombIndestructableLetterMessage				= 	"I can't blow up\nright letters.";
	public static string bombUnselectedLetterMessage					= 	"I have to select\nit first.";
	/// <summary>
	/// Each inner array holds the story passage at index 0, followed by one or more lowercase words
	/// or phrases that appear in that passage when case is ignored. The entries follow story order,
	/// and some passages hold several paragraphs separated by blank lines.
	/// </summary>
	public static string[][] storyAndWords								= 	new string[][]{
		new string[]{ "Once upon a time...", "time"},
		new string[]{ "I fell in love.", "fell", "love"},
		new string[]{ "It was beautiful: twin fusion drives, a Mustang hull, license plate: EOWYN.", "twin", "fusion", "mustang", "hull"},
		new string[]{ "The loveliest girl I'd ever seen was stretched out on the front seat, reading Pride and Prejudice.", "girl", "stretched", "reading"},
		new string[]{ "Her name was Juliet. She was new at school, and apparently we shared an interest in Tolkien and hot rods...", "juliet", "school", "tolkien"},
		new string[]{ "Who was I kidding? We were about as likely to end up together as Eowyn and Samwise Gamgee.", "kidding", "eowyn", "samwise"},
		new string[]{ "But like a smuggler caught in a tractor beam, I was suddenly overcome by an unexplainable interest in Jane Austen novels.", "tractor", "austen", "novels"},
		new string[]{ "I stepped onto my hoverboard, coasted across the parking lot...and fell face-first into the fender of a Volkswagen.", "hoverboard", "coasted", "parking", "fender", "volkswagen"},
		new string[]{ "I looked down to find my shoelaces tied together. I looked up to find a wizard-in-training chatting with Juliet.\n\nVince. (I could tell from the cape.) He turned around, downed a mint, and winked at me.", "wizard", "cape", "wink"},
		new string[]{ "I imagined telling him to get lost...stepping on his cape...punching him in the nose.\n\nInstead, I fixed my shoes and headed home.", "lost", "nose", "shoes", "home"},
		new string[]{ "After graduation, I signed up to fly in the rocket force. Two weeks later, I was crawling through mud with plasma lasers firing overhead and a drill sergeant threatening to wash me out.\n\nI remembered Vince's smirking face and just kept crawling.", "graduation", "rocket", "force", "crawling", "lasers", "drill", "sergeant"},
		new string[]{ "Hard work (and a bit of luck) eventually landed me in flight school.\n\nYou'd think that barreling through space at mach twenty-six would make writing a letter to Juliet seem like no big deal...but I agonized over every word.\n\nShe never wrote back.", "luck", "flight", "barreling", "mach", "deal"},
		new string[]{ "When our training was complete, my squadron was sent to protect the Keytarian mining colonies from pirates. We were all gung-ho for our first taste of real combat.\n\nSeeing a friend's ship blown to pieces sobers you quickly.", "training", "squadron", "mining", "colonies", "pirates", "combat"},
		new string[]{ "At Keytar I decided to write Juliet another letter...this time in Tolkien dwarf runes.", "keytar", "letter", "dwarf", "runes"},
		new string[]{ "Corny, I know...\n\nBut she wrote back.", "corny"},
		new string[]{ "That's how it all started. We exchanged letters weekly, then daily. Letters became calls. Calls became vidlinks. A few months later, she sent me a copy of Pride and Prejudice. Inside she had drawn the constellation Orion and written a note:\n\n'To my soldier in the stars: I hope this book reminds you of Earth and the humor of everyday life. Love, J'", "letters", "calls", "orion", "note", "earth", "humor"},
		new string[]{ "At last my tour was over. I was coming home. Crammed in a reentry capsule the size of a bathtub, I fiddled with the diamond ring I'd purchased on Keytar.", "capsule", "bathtub", "fiddled", "ring"},
		new string[]{ "But when I arrived home, I learned Juliet was newly engaged...to Vince.", "engaged"},
		new string[]{ "Grabbing my hoverboard, I raced to Vince's castle and snuck into the engagement party, disguised as a waiter.", "raced", "castle", "disguised", "waiter"},
		new string[]{ "I found Juliet in the scullery, crying. Vince had threatened to kill me if she refused him.", "crying", "threatened", "kill"},
		new string[]{ "Just then, a caped figure emerged from the shadows, smelling of mint.", "emerged", "shadows", "mint"},
		new string[]{ "I swung my hoverboard at Vince's cleft chin.\n\nThe next thing I knew, I was suffering from amnesia, trapped in a maze-like dungeon constructed from my former memories.", "chin", "amnesia", "maze", "dungeon"},
		new string[]{ "I guess that's what happens when you mess with a wizard who has a passion for neuropsychology and Wheel of Fortune.", "mess", "psychology", "wheel"},
		new string[]{ "But when I neared the end of the dungeon, Juliet lay dead.", "dead"},
		new string[]{ "Yet this was not the end.", "the end"},
		new string[]{ "And we lived happily ever after.", "and we lived happily ever after"},
		};
	
	/// <summary>
	/// The wizard's letter is split into two strings, and Part1 ends with a blank line, so putting
	/// Part2 directly after it leaves a paragraph break between them.
	/// </summary>
	public static string wizardsLetterPart1								= 	"To my adversary,\n\n" +
			"I have exhausted my powers trying to destroy you and win Juliet's love, an unfair battle on two fronts. " +
			"Each time I thought I had killed you, somehow you returned. I was a scythe, and you a mere toadstool. " +
			"But like a fungus, you were constantly springing up again.\n\n";
	
	public static string wizardsLetterPart2								=	"Wearied by Juliet's unyielding confidence you will save her, and lacking the time necessary to revive my powers, " +
			"I have decided not to grant you the pleasure of an easy victory.\n\n" +
			"Since the one thing you seem unable to do is die, I am escaping with my true love into the grave.\n\n" +
			"The love between you two is strong. But nothing is stronger than death. In death she will love me at last.\n\n" +
			"This is your new home, Lt. Plangman. Here you shall live out the rest of your days, forever knowing you have failed.\n\n" +
			"I am now at peace, having robbed you of both the victory and the prize.\n\n" +
			"- Vince";



	
	/// <summary>
	/// Shared by getInstructions and getStats. Each of them resets it by setting Length to 0 before
	/// building, and ToString returns a separate string, so clearing the builder later does not
	/// change a text already returned.
	/// </summary>
	static StringBuilder stringBuilder = new StringBuilder();
	/// <summary>
	/// Picks one of four fixed texts by platform and by whether a saved game exists. Resume Game is
	/// listed only when a saved game exists.
	/// </summary>
	public static string getMainMenu(bool hasSavedGame)
	{
		// Builds that are not the web player get an Exit option below several blank lines. The web
		// player text leaves out both and ends at Credits.
		if (!Application.isWebPlayer)
		{
			
	
			if(hasSavedGame)
			{	
					return "New Game = N\nResume Game = R\n\nSettings = S\nCredits = c\n\n\n\n\n\n\n\nExit = x";
			}
			else
			{
					return "New Game = N\n\nSettings = S\nCredits = c\n\n\n\n\n\n\n\nExit = x";
			}
		}
		else
		{
			if(hasSavedGame)
			{	
					return "New Game = N\nResume Game = R\n\nSettings = S\nCredits = c";
			}
			else
			{
					return "New Game = N\n\nSettings = S\nCredits = c";
			}
			
			
		}
	}
	
	public static string getInstructions(
		bool showInstructions, 
		int currentLevelIndex,
		bool canSkipLevel, 
		int bombs,
		bool hasGuessedLetter,
		bool hasSkippedLevel, 
		bool hasCrept
	)
	{
		stringBuilder.Length = 0;
		
		// When instructions are hidden, only a short Esc hint is returned, pushed down by four
		// newlines.
		if (showInstructions)
		{
			// Set only when the player has crept. In that case the last line becomes the Esc hint,
			// because Main Menu has already been added.
			bool offerEscHint = false;
			
			// Level navigation appears only after a letter has been guessed on a level other than
			// level 0. If skipping is not allowed, a leading newline takes the place of that line,
			// so the line count stays the same.
			if (hasGuessedLetter && currentLevelIndex != 0)
			{
				if (canSkipLevel)
				{
					stringBuilder.Append("Next/Prev Level = L/K\n");
				}
				else
				{
					stringBuilder.Insert(0, "\n");
				}
			}
			
			// With zero bombs or fewer, a leading newline takes the place of the bomb line, which
			// again keeps the line count.
			if (bombs > 0)
			{
				stringBuilder.Append("Use Bomb = B\n");
			}
			else
			{
				stringBuilder.Insert(0, "\n");
			}
			
			// The basic controls show until the first guess, and always on level 0. On other
			// levels the text shows Reset Level, followed by either the slow-move hint or Main
			// Menu.
			if (!hasGuessedLetter || currentLevelIndex == 0)
			{
				stringBuilder.Append("Move = Arrows or WASD\nJump = Up or X\nSelect = Space\n");
			}
			else
			{
				stringBuilder.Append("Reset Level = R\n");
				
				if (!hasCrept)
				{
					stringBuilder.Append("Move Slowly = Shift\n");
				}
				else
				{
					stringBuilder.Append("Main Menu = M\n");
					offerEscHint = true;
				}
			}
			
			// Example: on level index 2, with a letter guessed, skipping allowed, no bombs and
			// crept, the result is a leading blank line, then the Next/Prev Level, Reset Level,
			// Main Menu and Hide Instructions lines.
			if (offerEscHint)
			{
				stringBuilder.Append("Hide Instructions = Esc");
			}
			else
			{
				stringBuilder.Append("Main Menu = M");
			}
		}
		else
		{
			stringBuilder.Append("\n\n\n\nEsc");
		}
		
		return stringBuilder.ToString();
	}
	
	public static string getStats(int currentLevelIndex, int numberOfLevels, bool isLastLevel, int bombs, int zooms,
		int consecutiveMinZooms)
	{
		stringBuilder.Length = 0;
		// Shows a level number that counts from 1. On every level but the last it adds a total of
		// numberOfLevels minus 1, so index 2 of 10 levels reads 3/9.
		stringBuilder.Append("\n\n" + (currentLevelIndex + 1));
		if (!isLastLevel) stringBuilder.Append("/" + (numberOfLevels-1));
		stringBuilder.Append("\n");
		
		// With zero zooms after more than one consecutive minimum zoom, a countdown replaces the
		// zoom count. With a maximum of 5 and 3 consecutive, it shows reset in 3 (5 + 1 - 3).
		// Above the maximum it shows resetting!.
		if (zooms == 0 && consecutiveMinZooms > 1)
		{
			if (consecutiveMinZooms > CentralController.maxConsecutiveMinZooms)
			{
				stringBuilder.Append("resetting!");
			}
			else
			{
				stringBuilder.Append("reset in " + (CentralController.maxConsecutiveMinZooms + 1 - consecutiveMinZooms));
			}
		}
		else
		{
			// Plural unless the count is exactly 1, so 0 gives 0 zooms.
			stringBuilder.Append(zooms + " zoom");
			if(zooms != 1) stringBuilder.Append("s");
		}
		
		// The bomb count is singular for 1 and plural above 1. With zero bombs or fewer, a leading
		// newline is inserted instead, so the line count stays the same.
		if (bombs > 0)
		{
			stringBuilder.Append("\n" + bombs + " bomb");
			if (bombs > 1) stringBuilder.Append("s");
		}
		else
		{
			stringBuilder.Insert(0, "\n");
		}
		
		return stringBuilder.ToString();
	}
}
