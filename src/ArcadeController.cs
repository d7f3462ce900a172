/*
 * Keeps one shared arcade run: the stage list, the per-show taunt lists, the player's team, the
 * shuffled opponent order, and the score and points. GetInstance lazily builds the single object,
 * and its constructor fills every list. Start then resets the counters, calls RandomizeStage to
 * build random and looks up the first opponent. NextStage advances stage and derives
 * opponentTeamID again from random, WonStage adds points, and RestartStage and Dispose reset
 * counters. Team IDs and opponent IDs share the index space of stages, so the order of that list
 * matters to RandomizeStage and to every caller that passes a team ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArcadeController
{
    private const string PATH = "Textures/maps/";
    /// <summary>
    /// The single shared object, created on the first GetInstance call and never replaced
    /// afterwards.
    /// </summary>
    private static ArcadeController __instance;
    
    /// <summary>
    /// Dispose clears this to null; nothing in this class assigns it.
    /// </summary>
    public TeamStats stats;
    /// <summary>
    /// Position in random of the current opponent, not an index into stages; Start sets it to 0 and
    /// NextStage adds 1.
    /// </summary>
    public int stage;
    /// <summary>
    /// Start, RestartStage and Dispose set this to zero; this class never increases it.
    /// </summary>
    public int score;
    /// <summary>
    /// The player's team as an index into stages; RandomizeStage leaves that stage out of the
    /// opponent order, so it must be set before Start.
    /// </summary>
    public int teamID;
    /// <summary>
    /// Index into stages of the current opponent, found by looking up random[stage] in stages.
    /// </summary>
    public int opponentTeamID;
    /// <summary>
    /// WonStage raises this by 3 for each call; Start, RestartStage and Dispose set it to zero.
    /// </summary>
    public int points;

    /// <summary>
    /// True from Start until Dispose.
    /// </summary>
    public bool active;
	// List of stages
    public List<string> stages;
	// List of all ppg speeches
	public List<string> ppgMsg;
    // List of all grim speeches
    public List<string> grimMsg;
    // List of all regular show speeches
    public List<string> regularMsg;
    // List of all flapjack speeches
    public List<string> flapjackMsg;
    // List of all chowder speeches
    public List<string> chowderMsg;
    // List of all gumble speeches
    public List<string> gumbleMsg;
    // List of all adventure time speeches
    public List<string> adventureMsg;
    // List of all omni speeches
    public List<string> omniMsg;
    // List of all ulti speeches
    public List<string> ultiMsg;
    // List of stages randomized
    public List<string> random;
    
    public ArcadeController()
    {
        // The order defines the team and stage IDs, from 0 (townsville) to 10
        // (stage_iceking_final), 11 entries in all. Index 7 is the "random" entry, which
        // RandomizeStage skips, and the last entry is always the final opponent.
        stages = new List<string>();
		// Stage vs Ice King
		// ppg
		stages.Add("townsville");
		// adventure time
		stages.Add("stage_adventuretimbe");
		// chowder
		stages.Add("stage_marzipan");
		// flapjack
		stages.Add("stage_flapjack_level");
		// grim
		stages.Add("stage_endsville");
		// omni
		stages.Add("stage_ben10OmniBG");
		stages.Add("ice_planet");
		// random
		stages.Add("random");
		// regular
		stages.Add("stage_park_regularshow");
		// gumble
		stages.Add("elmore");
		// iceking
		stages.Add("stage_iceking_final");
        
        // Each show's list holds 11 lines. GetRandomMsg picks from indices 0 to 8, GetWinMsg reads
        // index 9 (the line naming Ice King) and GetDefeatMsg reads index 10.
        ppgMsg = new List<string>();
        ppgMsg.Add("Can’t we just get along?");
        ppgMsg.Add("You will never defeat us,\nso there.");
        ppgMsg.Add("So which one of you wanted a\nKnuckle Sandwich?");
        ppgMsg.Add("Good job girls…");
        ppgMsg.Add("Don’t ever make us\nhave to do that again!");
        ppgMsg.Add("Now that’s Power Puff Girl Power!");
        ppgMsg.Add("Come on girls,\ntime to find tougher opponents.");
        ppgMsg.Add("I’m using muscles\nI never knew I had!");
        ppgMsg.Add("So Once Again, the Day is saved!");
        ppgMsg.Add("Sorry to shatter your cold dreams,\nIce King.");
        ppgMsg.Add("You sure you’re ready\nfor another beating?");

        grimMsg = new List<string>();
        grimMsg.Add("I just made you all ill,\nold school style!");
        grimMsg.Add("By the pricking of my thumbs,\nsomething wicked this way comes.");
        grimMsg.Add("It is not enough to succeed,\nothers must fail!");
        grimMsg.Add("Aw come on!\nI’ve seen scarier stuff in your toilet.");
        grimMsg.Add("Back to the center of the world,\nyou bum!");
        grimMsg.Add("Hope is wasted on the hopeless.");
        grimMsg.Add("What’s black and blue\nand red all over?");
        grimMsg.Add("We all gotta go sometime.");
        grimMsg.Add("Smile. Tomorrow will be worse.");
        grimMsg.Add("Are we having fun yet, Ice King?");
        grimMsg.Add("Evolution takes no prisoners.");

        regularMsg = new List<string>();
        regularMsg.Add("Fist pump!");
        regularMsg.Add("No cake. No cake.");
        regularMsg.Add("Told you I got skills.");
        regularMsg.Add("The name’s Fists.");
        regularMsg.Add("What, still no appreciation plaques?");
        regularMsg.Add("Haters gonna hate!");
        regularMsg.Add("Street rules, man!");
        regularMsg.Add("It’s not our fault\nyou got trust issues.");
        regularMsg.Add("Pew pew pew!");
        regularMsg.Add("Ahw, Ice King not happy?");
        regularMsg.Add("In yo’ face!");

        flapjackMsg = new List<string>();
        flapjackMsg.Add("You’re angry cause you lost, right?");
        flapjackMsg.Add("Disappointment is the best adventure!");
        flapjackMsg.Add("Do you feel all hollow inside?");
        flapjackMsg.Add("Dead rat off the starboard bow.");
        flapjackMsg.Add("Did I miss a spot?");
        flapjackMsg.Add("Now, go apologize to everything.");
        flapjackMsg.Add("I’m sure gonna miss them.");
        flapjackMsg.Add("Maybe next time you’ll think twice\nbefore challenging someone like that.");
        flapjackMsg.Add("I’m gonna give you a big hug.");
        flapjackMsg.Add("Ooooh tell that joke again, Ice King!");
        flapjackMsg.Add("Guess you were running low on food,\nwater and overall enthusiasm. ");

        chowderMsg = new List<string>();
        chowderMsg.Add("Uhmm that wasn’t Kimchi…");
        chowderMsg.Add("Things are about to get cooking!");
        chowderMsg.Add("Hey, where you going?");
        chowderMsg.Add("Chow-Man showed you how it’s done!");
        chowderMsg.Add("You totally fell for it!");
        chowderMsg.Add("For the pancakes!");
        chowderMsg.Add("Radda radda!");
        chowderMsg.Add("So much for that serving.");
        chowderMsg.Add("Maybe it’s time to try something\na bit… tougher.");
        chowderMsg.Add("I’ve had more interesting ice cream\nflavors than you, Ice King!");
        chowderMsg.Add("You just haven’t tried hard enough.");

        gumbleMsg = new List<string>();
        gumbleMsg.Add("There is no happy place.");
        gumbleMsg.Add("I am a predator, hear me roar!");
        gumbleMsg.Add("Your plan reeked of failure.");
        gumbleMsg.Add("Should we just hug?");
        gumbleMsg.Add("What does a warrior\nneed for a good warmup?");
        gumbleMsg.Add("Oh, can I borrow ten bucks?");
        gumbleMsg.Add("Everywhere is my happy place.");
        gumbleMsg.Add("So that’s that, I guess.");
        gumbleMsg.Add("You’ve been schooled!");
        gumbleMsg.Add("Hope you don’t mind losing,\nyour Ice-ness?");
        gumbleMsg.Add("Maybe you should go back to school?");

        adventureMsg = new List<string>();
        adventureMsg.Add("I am so into this stuff!");
        adventureMsg.Add("I’ll slay anything! That’s my deal!");
        adventureMsg.Add("Do bad stuff, I punish you!");
        adventureMsg.Add("This ant just got into your pants!");
        adventureMsg.Add("I just kicked your digital boo-tays!");
        adventureMsg.Add("Enjoy the taste of your tear-ducts.");
        adventureMsg.Add("We crumbled you good.");
        adventureMsg.Add("I’d rather be dancing with some babes.");
        adventureMsg.Add("You were onboard the knuckle train\nto planet fist.");
        adventureMsg.Add("Eat my sword, Ice King!");
        adventureMsg.Add("Thanks for being cool, guys.");

        omniMsg = new List<string>();
        omniMsg.Add("Maybe you need better partners?");
        omniMsg.Add("Don’t you ever get tired\nof being beaten?");
        omniMsg.Add("We rule!  We totally rule!");
        omniMsg.Add("Oooh that must have hurt!");
        omniMsg.Add("Can’t finish what you started?");
        omniMsg.Add("Now that was embarrassing.");
        omniMsg.Add("And that’s without alien forms too!");
        omniMsg.Add("What wasn’t fair,\nit should have just been me\nagainst your team.");
        omniMsg.Add("Hope you enjoyed the taste of an\nUltimate beat down.");
        omniMsg.Add("Be glad I didn’t have to use\nthe Ultimatrix, Ice King.\nNow Chill.");
        omniMsg.Add("Guess you’re still figuring out\nthe controls.");

        ultiMsg = new List<string>();
        ultiMsg.Add("Sorry about that, but you’re out!");
        ultiMsg.Add("Teamwork!  We’re learning!");
        ultiMsg.Add("And that’s pure skill.\nUltimate skill.");
        ultiMsg.Add("Like everybody\ndidn’t see that coming.");
        ultiMsg.Add("And they said\nI wasn’t good with sports.");
        ultiMsg.Add("That was fun.\nThanks for the challenge.");
        ultiMsg.Add("Who knew we would work\nas a team that well?");
        ultiMsg.Add("Guess you underestimated us,\ndidn’t you?");
        ultiMsg.Add("It’s winning time.");
        ultiMsg.Add("Hate to break it to you,\nIce King, but your plans\nare shattered.");
        ultiMsg.Add("Feel free to try again,\nwe’ll be waiting.");


        // RandomizeStage fills this; it stays empty until Start runs.
        random = new List<string>();
    }
    
    /// <summary>
    /// Creates the shared controller lazily, so the constructor builds the lists only on that first
    /// call.
    /// </summary>
    public static ArcadeController GetInstance()
    {
        if(__instance == null)
        {
            __instance = new ArcadeController();
        }
        return __instance;
    }
    
    /**
     * @method Start
     **/
    public void Start()
    {
        active = true;
        stage = 0;
        score = 0;
        points = 0;
        // The opponent order is rebuilt on every Start, so each run gets a new shuffle; teamID
        // must already hold the player's team.
        RandomizeStage();
        // Stage 0 gives the first shuffled opponent; for example, random[0] = "elmore" maps back
        // to ID 9.
        opponentTeamID = stages.IndexOf(random[stage]);
    }

	/**
	  *	@method GetMsg
	  *	@return
	  **/
	public string GetMsg(int showID, int index)
	{
		// showID uses its own numbering, not the order of stages: 0 adventure, 1 chowder, 6 ppg, 8
		// regular, and 7, 9 and 10 all read the ulti list. Any other showID returns the empty
		// string, and index must be 0 to 10 or the list indexer throws.
		string showMsg = string.Empty;
		switch(showID)
		{
			case 0: showMsg = adventureMsg[index];break;
			case 1: showMsg = chowderMsg[index];break;
			case 2: showMsg = flapjackMsg[index];break;
			case 3: showMsg = grimMsg[index];break;
			case 4: showMsg = gumbleMsg[index];break;
			case 5: showMsg = omniMsg[index];break;
			case 6: showMsg = ppgMsg[index];break;
			case 7: showMsg = ultiMsg[index];break;
			case 8: showMsg = regularMsg[index];break;
			case 9: showMsg = ultiMsg[index];break;
			case 10: showMsg = ultiMsg[index];break;
		}
		return showMsg;
	}

	/**
	  *	@method GetWinMsg
	  *	@return
	  **/
	public string GetWinMsg(int showID)
	{
		// Always reads index 9, the line that names Ice King; the showID mapping and the
		// empty-string fallback match GetMsg.
		string showMsg = string.Empty;
		switch(showID)
		{
			case 0: showMsg = adventureMsg[9]; break;
			case 1: showMsg = chowderMsg[9]; break;
			case 2: showMsg = flapjackMsg[9]; break;
			case 3: showMsg = grimMsg[9]; break;
			case 4: showMsg = gumbleMsg[9]; break;
			case 5: showMsg = omniMsg[9]; break;
			case 6: showMsg = ppgMsg[9]; break;
			case 7: showMsg = ultiMsg[9]; break;
			case 8: showMsg = regularMsg[9]; break;
			case 9: showMsg = ultiMsg[9]; break;
			case 10: showMsg = ultiMsg[9]; break;
		}
		return showMsg;
	}

	/**
	  *	@method GetDefeatMsg
	  *	@return
	  **/
	public string GetDefeatMsg(int showID)
	{
		// Always reads index 10, the last line of each list, with the same showID mapping as
		// GetMsg.
		string showMsg = string.Empty;
		switch(showID)
		{
			case 0: showMsg = adventureMsg[10];break;
			case 1: showMsg = chowderMsg[10];break;
			case 2: showMsg = flapjackMsg[10];break;
			case 3: showMsg = grimMsg[10];break;
			case 4: showMsg = gumbleMsg[10];break;
			case 5: showMsg = omniMsg[10];break;
			case 6: showMsg = ppgMsg[10];break;
			case 7: showMsg = ultiMsg[10];break;
			case 8: showMsg = regularMsg[10];break;
			case 9: showMsg = ultiMsg[10];break;
			case 10: showMsg = ultiMsg[10];break;
		}
		return showMsg;
	}

	/**
	  *	@method GetRandomMsg
	  *	@return
	  **/
	public string GetRandomMsg(int showID)
	{
		// Random.Range with int bounds excludes the maximum, so picks fall in 0 to 8 and never
		// land on the lines that GetWinMsg and GetDefeatMsg use.
		string showMsg = string.Empty;
		switch(showID)
		{
			case 0: showMsg = adventureMsg[Random.Range(0,9)];break;
			case 1: showMsg = chowderMsg[Random.Range(0,9)];break;
			case 2: showMsg = flapjackMsg[Random.Range(0,9)];break;
			case 3: showMsg = grimMsg[Random.Range(0,9)];break;
			case 4: showMsg = gumbleMsg[Random.Range(0,9)];break;
			case 5: showMsg = omniMsg[Random.Range(0,9)];break;
			case 6: showMsg = ppgMsg[Random.Range(0,9)];break;
			case 7: showMsg = ultiMsg[Random.Range(0,9)];break;
			case 8: showMsg = regularMsg[Random.Range(0,9)];break;
			case 9: showMsg = ultiMsg[Random.Range(0,9)];break;
			case 10: showMsg = ultiMsg[Random.Range(0,9)];break;
		}
		return showMsg;
	}

    /**
     * @method RandomizeStage
     * @return 
     **/
    public void RandomizeStage()
    {
        // Cleared first so that repeated calls do not append to an old order.
        random.Clear();
        List<string> tempSt = new List<string>();
        // Stops before the last entry, which is added separately at the end, and skips index 7
        // (the "random" entry) and the player's own stage. With teamID 0, tempSt keeps IDs 1 to 6,
        // 8 and 9, which is eight stages.
        for (int i = 0; i < stages.Count - 1; i++)
        {
            // Ignore current team's stage
            if(i == teamID || i == 7)
            {
                continue;
            }
            tempSt.Add(stages[i]);
        }
        // The pre-decrement makes the body run 6 times (loopCount 6 down to 1), drawing six
        // distinct stages without replacement. tempSt has at least 8 entries, so it never runs
        // out.
        int loopCount = 7;
        while (--loopCount > 0)
        {
            int r = Random.Range(0, tempSt.Count);
            random.Add(tempSt[r]);
            tempSt.RemoveAt(r);
        }
        // The final stage is always appended last, giving random 7 entries: six shuffled
        // opponents, then stage_iceking_final at random[6].
        random.Add(stages[stages.Count-1]);
        // DEBUG
        for(int i = 0; i < random.Count; i++)
        {
            Debug.Log("Random stages " + i + " - " + random[i]);
        }
    }
    
    /**
     * @method Dispose
     * @return 
     **/
    public void Dispose()
    {
        // Resets the counters and clears active but keeps teamID and the random order; the next
        // Start reshuffles anyway.
        stats = null;
        stage = 0;
        score = 0;
        points = 0;
        active = false;
    }
    
    /**
     * @method RestartStage
     * @return 
     **/
    public void RestartStage()
    {
        // Only score and points reset; stage and the opponent stay the same, so the same fight is
        // replayed.
        score = 0;
        points = 0;
    }

    /**
     * @method WonStage
     * @return 
     **/
    public void WonStage()
    {
        points += 3;
    }

    /**
     * @method NextStage
     * @return 
     **/
    public void NextStage()
    {
        // random holds 7 entries, so stage values 0 to 6 resolve here, and opponentTeamID is
        // derived again from the new position.
        stage++;
        opponentTeamID = stages.IndexOf(random[stage]);
    }
}
