/*
 * Holds the saved game for one run. GameMaster's Awake reads each field from PlayerPrefs, where a
 * missing key gives 0 or false. It then adds the Settings, Analytics, LabFront, SimMissionSelect
 * and SimFlashChallenge components to its own GameObject. Start runs after Awake, initializes the
 * airport table and opens the analytics session. Save writes the same keys back and flushes
 * PlayerPrefs to disk, and the getters return the fields as Awake loaded them.
 */
using UnityEngine;

/// <summary>
/// Saved as its int under "simChallenge", so SCI_NONE is 0 and SCI_ASSESSMENT is 1; reordering the
/// members changes what existing saves mean.
/// </summary>
public enum eSimChallenge {
	SCI_NONE,
	SCI_ASSESSMENT
}

/// <summary>
/// One day of the simulator and the challenge it sets.
/// </summary>
public class sSimGameDay {
	public eSimChallenge m_eSimChallenge;

	public sSimGameDay(eSimChallenge eSimChallenge) {
		m_eSimChallenge = eSimChallenge;
	}
}

/// <summary>
/// The log book's counts of the legal and illegal items the player has met.
/// </summary>
public class LogBook {
	private int m_nLegalItems;
	private int m_nIllegalItems;

	public LogBook(int nLegalItems,int nIllegalItems) {
		m_nLegalItems = nLegalItems;
		m_nIllegalItems = nIllegalItems;
	}

	public int GetNumLegalItems() {
		return m_nLegalItems;
	}

	public int GetNumIllegalItems() {
		return m_nIllegalItems;
	}
}

/// <summary>
/// The start of the game. Awake restores the saved game from PlayerPrefs and adds the other
/// components; Start loads the airport table and starts the analytics session.
/// </summary>
public class GameMaster : MonoBehaviour {
	/// <summary>
	/// Set in Awake and null until GameMaster's Awake has run.
	/// </summary>
	public static GameMaster s_Instance = null;
	public static int s_AppBuildNumber = 1;

	private int m_LastLevelPlayed;
	private int m_LastDayPlayed;
	private int m_CurrentAirportId;
	private int m_CurrentLevel;
	private bool m_bWasReplay;
	private bool m_bIsChallenge;
	private bool m_bSimulatorMode;
	private int m_Score;
	private int m_Rating;
	private int m_nAssessmentChallengesCompleted;
	private int m_SimHighLightItemId;
	private sSimGameDay m_CurrentSimGameDay;
	private LogBook m_LogBook;

	private void Awake() {
		s_Instance = this;
		m_LastLevelPlayed = PlayerPrefs.GetInt("lastLevelPlayed");
		m_LastDayPlayed = PlayerPrefs.GetInt("lastDayPlayed");
		m_CurrentAirportId = PlayerPrefs.GetInt("currentAirportId");
		m_CurrentLevel = PlayerPrefs.GetInt("currentLevel");
		// Flags are saved as ints, and only 1 reads as true; a missing key (0) or any other value
		// gives false.
		m_bWasReplay = PlayerPrefs.GetInt("wasReplay") == 1;
		m_bIsChallenge = PlayerPrefs.GetInt("isChallenge") == 1;
		m_bSimulatorMode = PlayerPrefs.GetInt("simulatorMode") == 1;
		m_Score = PlayerPrefs.GetInt("score");
		m_Rating = PlayerPrefs.GetInt("rating");
		m_nAssessmentChallengesCompleted = PlayerPrefs.GetInt("assessmentChallengesCompleted");
		m_SimHighLightItemId = PlayerPrefs.GetInt("simHighLightItemId");
		// The saved int is cast without a range check: 1 gives SCI_ASSESSMENT, and a missing key
		// gives SCI_NONE.
		m_CurrentSimGameDay = new sSimGameDay((eSimChallenge)PlayerPrefs.GetInt("simChallenge"));
		// The LogBook is rebuilt from its two saved counts, which Save writes back from the same
		// object.
		m_LogBook = new LogBook(PlayerPrefs.GetInt("logBookLegalItems"),PlayerPrefs.GetInt("logBookIllegalItems"));
		// AddComponent runs each component's Awake before it returns, so Settings.s_Instance and
		// the others are set in this order before this Awake ends.
		gameObject.AddComponent<Settings>();
		gameObject.AddComponent<Analytics>();
		gameObject.AddComponent<LabFront>();
		gameObject.AddComponent<SimMissionSelect>();
		gameObject.AddComponent<SimFlashChallenge>();
	}

	private void Start() {
		// Start runs on a later frame, after every Awake, so the Analytics component added above
		// already exists here.
		Airport.Initialize();
		Analytics.getInstance().startGameSession();
	}

	/// <summary>
	/// Writes the saved game out. When bSaveSettings is set the Settings are written too; every
	/// save here goes out at once, so bForce changes nothing.
	/// </summary>
	public void Save(bool bSaveSettings,bool bForce) {
		// Each key must match the one Awake reads, or the value reverts to its default on the next
		// load.
		PlayerPrefs.SetInt("lastLevelPlayed",m_LastLevelPlayed);
		PlayerPrefs.SetInt("lastDayPlayed",m_LastDayPlayed);
		PlayerPrefs.SetInt("currentAirportId",m_CurrentAirportId);
		PlayerPrefs.SetInt("currentLevel",m_CurrentLevel);
		PlayerPrefs.SetInt("wasReplay",m_bWasReplay ? 1 : 0);
		PlayerPrefs.SetInt("isChallenge",m_bIsChallenge ? 1 : 0);
		PlayerPrefs.SetInt("simulatorMode",m_bSimulatorMode ? 1 : 0);
		PlayerPrefs.SetInt("score",m_Score);
		PlayerPrefs.SetInt("rating",m_Rating);
		PlayerPrefs.SetInt("assessmentChallengesCompleted",m_nAssessmentChallengesCompleted);
		PlayerPrefs.SetInt("simHighLightItemId",m_SimHighLightItemId);
		PlayerPrefs.SetInt("simChallenge",(int)m_CurrentSimGameDay.m_eSimChallenge);
		PlayerPrefs.SetInt("logBookLegalItems",m_LogBook.GetNumLegalItems());
		PlayerPrefs.SetInt("logBookIllegalItems",m_LogBook.GetNumIllegalItems());
		// Settings.Save calls PlayerPrefs.Save itself, so the game keys set above are already
		// written by then; the flush below writes them again.
		if( bSaveSettings ) {
			Settings.s_Instance.Save();
		}
		PlayerPrefs.Save();
	}

	public int GetLastLevelPlayed() {
		return m_LastLevelPlayed;
	}

	public int GetLastDayPlayed() {
		return m_LastDayPlayed;
	}

	public LogBook GetLogBook() {
		return m_LogBook;
	}

	public int GetCurrentAirportId() {
		return m_CurrentAirportId;
	}

	public bool GetWasReplay() {
		return m_bWasReplay;
	}

	public bool GetIsChallenge() {
		return m_bIsChallenge;
	}

	public int GetScore() {
		return m_Score;
	}

	public int GetCurrentLevel() {
		return m_CurrentLevel;
	}

	public int GetRating() {
		return m_Rating;
	}

	public sSimGameDay GetCurrentSimGameDay() {
		return m_CurrentSimGameDay;
	}

	public int GetAssessmentChallengesCompleted() {
		return m_nAssessmentChallengesCompleted;
	}

	public bool GetSimulatorMode() {
		return m_bSimulatorMode;
	}

	public int GetSimHighLightItemId() {
		return m_SimHighLightItemId;
	}
}
