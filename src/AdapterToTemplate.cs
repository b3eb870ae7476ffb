/*
 * Routes race results to achievement and menu code: each finish grants 100 XP; wins add
 * RacingLevelInit.bonuceForVictory gold.
 */
using UnityEngine;

public class AdapterToTemplate : MonoBehaviour {
	public static void AddMoney(int vol) {
		AchievementsManager.AddGold(vol);
	}
	public static void RacingComplete(bool result) {
		AchievementsManager.AddXP(100);
		GameMenu.Instance.OnEnd(result, 0, 0, -1);
		if (result) {			
			AddMoney(RacingLevelInit.bonuceForVictory);
		} else {
			
		}
	}
}
