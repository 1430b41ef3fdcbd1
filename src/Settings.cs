using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs: the analytics idToken, how often an upload failed
/// and left data queued, and whether the lab questionnaire reward was given.
/// </summary>
public class Settings : MonoBehaviour {
	public static Settings s_Instance = null;

	private string m_IdToken;
	private int m_nLostData;
	private bool m_bLabQuestionnaireRewarded;
	private bool m_bCleanInstall;

	private void Awake() {
		s_Instance = this;
		m_bCleanInstall = !PlayerPrefs.HasKey("idToken");
		m_IdToken = PlayerPrefs.GetString("idToken","");
		m_nLostData = PlayerPrefs.GetInt("lostData");
		m_bLabQuestionnaireRewarded = PlayerPrefs.GetInt("labQuestionnaireRewarded") == 1;
	}

	public void Save() {
		PlayerPrefs.SetString("idToken",m_IdToken);
		PlayerPrefs.SetInt("lostData",m_nLostData);
		PlayerPrefs.SetInt("labQuestionnaireRewarded",m_bLabQuestionnaireRewarded ? 1 : 0);
		PlayerPrefs.Save();
	}

	public string GetIdToken() {
		return m_IdToken;
	}

	public void SetIdToken(string idToken) {
		m_IdToken = idToken;
	}

	public int GetLostData() {
		return m_nLostData;
	}

	public void DataOnQueue() {
		m_nLostData++;
	}

	public void ClearLostData() {
		m_nLostData = 0;
	}

	public bool isLabQuestionnaireRewarded() {
		return m_bLabQuestionnaireRewarded;
	}

	public void LabQuestionnaireRewarded() {
		m_bLabQuestionnaireRewarded = true;
	}

	public bool GetIsCleanInstall() {
		return m_bCleanInstall;
	}
}
