/*
 * Tests of the garage and level menus: each test starts a session from saved preference pairs with
 * Play.Start, drives it with text commands such as click, wait and scene through Play.Do, then
 * checks shown texts, objects found by name, the static race settings, saved preferences and gold.
 * Whether a named object can be found is how a test tells which panel or button is showing. Each
 * test begins with its own Play.Start call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class MenuTests {
	static string Preview() {
		// Lists every car's name with its position, so a single entry means the preview holds one
		// car.
		return string.Join(",", Play.All<CarController>().Select(c => c.name + c.transform.position));
	}

	[Fact]
	public void GarageBrowsesCarsAndHandsTheChoiceToTheRace() {
		Play.Start(("carsArmor_1", 2), ("carsPower_1", 3), ("RocketCount", 4));
		Assert.Equal(new[] { "0", "0", "4" }, new[] { Play.Text("Armor"), Play.Text("Motor"), Play.Text("Rockets") });
		Assert.NotNull(GameObject.Find("Apply"));
		Assert.Null(GameObject.Find("Buy"));
		Assert.Equal("Hatchback" + Vector3.zero, Preview());

		Play.Do("click Next");
		Assert.Equal(new[] { "2", "3", "4" }, new[] { Play.Text("Armor"), Play.Text("Motor"), Play.Text("Rockets") });
		Assert.True(Play.Find<Text>("Price").enabled);
		Assert.Equal("2000", Play.Text("Price"));
		Assert.NotNull(GameObject.Find("Buy"));
		Assert.Null(GameObject.Find("Apply"));
		Assert.Equal("Truck" + Vector3.zero, Preview());
		Assert.Equal("Truck", RacingLevelInit.playersCarInst.name);
		// The asserted factors fit 1 + 0.3 × level: armor 2 gives 1.6 and motor 3 gives 1.9, as
		// level 10 gives 4 below.
		Assert.Equal(1.6f, RacingLevelInit.armorUpgr, 3);
		Assert.Equal(1.9f, RacingLevelInit.motorUpgr, 3);
		// The unowned car is not remembered.
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedCarIndex"));
	}

	[Fact]
	public void OwnedSelectionIsRememberedAndCarZeroIsAlwaysOwned() {
		Play.Start(("carsBayed_1", 1), ("carsBayed_0", 0));
		Play.Do("click Prev");
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedCarIndex"));
		Play.Start(("carsBayed_1", 1), ("SelectedCarIndex", 1));
		Assert.Equal("Truck", RacingLevelInit.playersCarInst.name);
		Play.Do("click Next");
		Assert.NotNull(GameObject.Find("Apply"));
		// A saved index past the list selects the last car.
		Play.Start(("SelectedCarIndex", 5));
		Assert.Equal("Truck", RacingLevelInit.playersCarInst.name);
	}

	[Fact]
	public void BuyingACarTakesItsPriceOnlyWithEnoughGold() {
		Play.Start(("Gold", 1999));
		Play.Do("click Next", "click Buy");
		// 1999 is one short of the 2000 price, so the buy is refused and nothing is saved; 1999 +
		// 501 = 2500 then pays for it and leaves 500.
		Assert.Equal(1999, AchievementsManager.CurrentGold);
		Assert.Equal(0, PlayerPrefs.GetInt("carsBayed_1"));

		AchievementsManager.AddGold(501);
		Play.Do("click Buy");
		Assert.Equal(500, AchievementsManager.CurrentGold);
		Assert.Equal(1, PlayerPrefs.GetInt("carsBayed_1"));
		Assert.NotNull(GameObject.Find("Apply"));
	}

	[Fact]
	public void UpgradesCost500ALevelAndStopAtTen() {
		Play.Start(("Gold", 1499), ("carsArmor_0", 9), ("carsPower_0", 9));
		Play.Do("click ArmorUp", "click ArmorUp", "click PowerUp", "click PowerUp");
		// From 1499, the first ArmorUp and first PowerUp take 500 each and reach level 10; the
		// second click of each is refused at the cap, leaving 499. On the next car, ArmorUp at
		// level 0 with 499 gold is refused for lack of gold.
		Assert.Equal(499, AchievementsManager.CurrentGold);
		Assert.Equal(new[] { "10", "10" }, new[] { Play.Text("Armor"), Play.Text("Motor") });
		Assert.Equal(4f, RacingLevelInit.armorUpgr, 3);
		Assert.Equal(4f, RacingLevelInit.motorUpgr, 3);
		Play.Do("click Next", "click ArmorUp");
		Assert.Equal("0", Play.Text("Armor"));
		Assert.Equal(499, AchievementsManager.CurrentGold);
	}

	[Fact]
	public void RocketsCost100AndShowInGarageAndRace() {
		Play.Start(("Gold", 250));
		Play.Do("click BuyRocket", "click BuyRocket", "click BuyRocket");
		// 250 pays for two rockets at 100 each (150, then 50); the third click finds only 50 and
		// is refused.
		Assert.Equal("2", Play.Text("Rockets"));
		Assert.Equal(50, AchievementsManager.CurrentGold);
		Play.Race(1);
		Assert.Equal("2", Play.Text("RocketCount"));
	}

	[Fact]
	public void BalanceShowsCurrentGold() {
		Play.Start(("Gold", 700));
		Assert.Contains("Balance: 700", Host.Do("show"));
	}

	[Fact]
	public void LevelsAboveProgressAreGreyAndAClickStartsTheRace() {
		Play.Start(("gameProgress", 1));
		Play.Do("click Apply");
		Assert.False(Play.Find<Animator>("Level1").enabled);
		Assert.True(Play.Find<Animator>("Level2").enabled);
		Assert.False(Play.Find<Button>("Level3").enabled);
		// With progress 1, Level1 has its animation off while Level2 runs, and Level3 is greyed
		// with its button disabled, so the host refuses a click on it.
		Assert.Equal(0.5f, Play.Find<Image>("Level3").color.r);
		Assert.Equal("no active, enabled button Level3", Host.Do("click Level3"));

		Play.Do("click Level2");
		Assert.Equal(new[] { 3, 2, 2000, 2 }, new[] { RacingLevelInit.lapsCount, RacingLevelInit.aiCarsCount, RacingLevelInit.bonuceForVictory, RacingLevelBtn.targetProgress });
		Assert.NotNull(GameObject.Find("Start"));
		Assert.Null(GameObject.Find("Garage"));
	}

	[Fact]
	public void PanelsSwapAndTheEndScreenLeadsBackToTheMenu() {
		Play.Start();
		Play.Do("click Apply");
		Assert.Null(GameObject.Find("Garage"));
		Assert.NotNull(GameObject.Find("Levels"));
		Play.Do("click Back");
		Assert.NotNull(GameObject.Find("Garage"));
		Assert.Null(GameObject.Find("Levels"));

		Play.Do("scene 1");
		AdapterToTemplate.RacingComplete(false);
		Play.Do("wait 0.02", "click Menu");
		Assert.NotNull(GameObject.Find("Garage"));
	}

	[Fact]
	public void LevelListScrollsDownAfterHalfASecondAndStartsOver() {
		Play.Start();
		Play.Do("click Apply", "wait 0.4");
		ScrollRect list = Play.Find<ScrollRect>("LevelList");
		Assert.Equal(1, list.verticalNormalizedPosition);
		Play.Do("wait 2.6");
		// About half way down 3 s after opening, and back near the top by 5.6 s.
		Assert.Equal(0.5f, list.verticalNormalizedPosition, 1);
		Play.Do("wait 2.6");
		Assert.True(list.verticalNormalizedPosition > 0.9f);
	}
}
