using UnityEngine;

/// <summary>
/// The player's gold, XP and achievement progress, all kept in PlayerPrefs.
/// </summary>
public static class AchievementsManager {
	public static int CurrentGold {
		get {
			return PlayerPrefs.GetInt ("Gold");
		}
	}

	public static void AddGold(int vol) {
		PlayerPrefs.SetInt ("Gold", CurrentGold + vol);
	}

	public static void RemoveGold(int vol) {
		PlayerPrefs.SetInt ("Gold", CurrentGold - vol);
	}

	public static void AddXP(int vol) {
		PlayerPrefs.SetInt ("XP", PlayerPrefs.GetInt ("XP") + vol);
	}

	public static void AddProgress(string id, int vol) {
		PlayerPrefs.SetInt ("Achievement_" + id, PlayerPrefs.GetInt ("Achievement_" + id) + vol);
	}
}
