using UnityEngine;

/// <summary>
/// The simulator's mission select screen, which knows the stars earned in the saved game.
/// </summary>
public class SimMissionSelect : MonoBehaviour {
	public static SimMissionSelect s_Instance = null;

	private void Awake() {
		s_Instance = this;
	}

	public int GetTotalStars() {
		return PlayerPrefs.GetInt("totalStars");
	}
}
