/*
 * Holds the player's preferences in memory and persists them through Unity's PlayerPrefs, with one
 * key per field. Awake loads every key and falls back to built-in defaults for keys never saved.
 * Public fields can be changed freely but reach storage only when Save is called. The property
 * values change only through the Set methods, which save at once and only when the value actually
 * differs. Save rewrites every key, so one call also stores any pending field edits.
 */
using UnityEngine;

public class GameSetting : Singleton<GameSetting> {
    public int hint;
    public int sound;
    public int cardMode;
    public int timeMoves;
    public int leftHanded;
    public int scoring;
    public int googleSigned;
   
    public int notify;

    public int rateNotice;

    public int newCardbackNotice;
    public int newInviteCardbackNotice;

    public int firstPlay; //1: first time play

    public string lastDailyNotice;
    public string backdrop {get; private set;}
    public string cardback {get; private set;}
    public int style {get; private set;}
    public string language {get; private set;}

    public int inviteNotice;

    public int orientation {get; private set;} //0: portrait, 1: landscape, 2: auto (default)

    private void Awake() 
	{
		// Loading in Awake puts the values in place before any Start method reads them.
		Load ();
	}

    //Save setting to file 
	public void Save()
	{
        // Key strings must match those in Load exactly, or a value saved under one name would be
        // read back as the default under another.
        PlayerPrefs.SetInt("hint", hint);
        PlayerPrefs.SetInt("sound", sound);
        PlayerPrefs.SetInt("cardMode", cardMode);
        PlayerPrefs.SetInt("timeMoves", timeMoves);
        PlayerPrefs.SetInt("leftHanded", leftHanded);
        PlayerPrefs.SetInt("scoring", scoring);
        PlayerPrefs.SetString("backdrop", backdrop);
        PlayerPrefs.SetString("cardback", cardback);
        PlayerPrefs.SetInt("style", style);
        PlayerPrefs.SetInt("googleSigned", googleSigned);
        PlayerPrefs.SetInt("notify", notify);
        PlayerPrefs.SetInt("rateNotice", rateNotice);
        PlayerPrefs.SetInt("newCardbackNotice", newCardbackNotice);
        PlayerPrefs.SetInt("firstPlay", firstPlay);
        PlayerPrefs.SetString("lastDailyNotice", lastDailyNotice);
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.SetInt("inviteNotice", inviteNotice);
        PlayerPrefs.SetInt("newInviteCardbackNotice", newInviteCardbackNotice);
        PlayerPrefs.SetInt("orientation", orientation);

        // Flushes the writes to disk now instead of leaving them until the application quits
        // normally.
        PlayerPrefs.Save();
    }

	//Load the game setting
    public void Load()
	{
        // The second argument is returned when the key has never been stored, so on a fresh
        // install hint and sound start at 1 and leftHanded at 0.
        hint = PlayerPrefs.GetInt("hint", 1);
        sound = PlayerPrefs.GetInt("sound", 1);
        cardMode = PlayerPrefs.GetInt("cardMode", 1);
        timeMoves = PlayerPrefs.GetInt("timeMoves", 1);
        leftHanded = PlayerPrefs.GetInt("leftHanded", 0);
        scoring = PlayerPrefs.GetInt("scoring", 1);
        backdrop = PlayerPrefs.GetString("backdrop", "BG01");
        cardback = PlayerPrefs.GetString("cardback", "Card-Back-BG-01");
        style = PlayerPrefs.GetInt("style", 0);
        googleSigned = PlayerPrefs.GetInt("googleSigned", 0);
        notify = PlayerPrefs.GetInt("notify", 1);
        rateNotice = PlayerPrefs.GetInt("rateNotice", UIRateBox.RATE_NOTICE_1);
        newCardbackNotice = PlayerPrefs.GetInt("newCardbackNotice", 1);
        firstPlay = PlayerPrefs.GetInt("firstPlay", 1);
        lastDailyNotice = PlayerPrefs.GetString("lastDailyNotice", string.Empty);
        language = PlayerPrefs.GetString("language", string.Empty);
        inviteNotice = PlayerPrefs.GetInt("inviteNotice", DataInvite.INVITE_NOTICE_1);
        newInviteCardbackNotice = PlayerPrefs.GetInt("newInviteCardbackNotice", 1);
        orientation = PlayerPrefs.GetInt("orientation", Orientation.auto);
	}

	// Set the new cardback
	public void SetCardback(string cardback)
	{
		// Skipping equal values avoids a full Save when the same cardback is chosen again.
		if (this.cardback != cardback) 
		{
			this.cardback = cardback;
			Save();
		}
	}

	// Set the new style for cardFront, such as "Classic", "Poker", ....
	public void SetCardFront (int style)
	{
		if (this.style != style) 
		{
			this.style = style;
			Save();
		}
	}

	// Set the new backdrop.
	public void SetBackdrop (string backdrop)
	{
		if (this.backdrop != backdrop) {
			this.backdrop = backdrop;
			Save ();
		}
	}

    //Set Language for game
    public void SetLanguage(string language)
    {
        if (this.language != language)
        {
            this.language = language;
            Save();
        }
    }

    public void SetOrientation(int orientation)
    {
        // Like the other setters, this writes all settings, not just orientation, when the value
        // changes.
        if (this.orientation != orientation)
        {
            this.orientation = orientation;
            Save();
        }
    }
}
