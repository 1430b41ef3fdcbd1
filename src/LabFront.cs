using UnityEngine;

/// <summary>
/// The R&D Lab's front screen. The player's bucks are kept in the saved game.
/// </summary>
public class LabFront : MonoBehaviour {
	public static LabFront s_Instance = null;

	private void Awake() {
		s_Instance = this;
	}

	/// <summary>
	/// Adds to the saved bucks; GameMaster.Save writes them out.
	/// </summary>
	public void AwardBucks(int nBucks) {
		PlayerPrefs.SetInt("bucks",PlayerPrefs.GetInt("bucks")+nBucks);
	}
}
