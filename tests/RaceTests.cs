/*
 * Plays races and free scenes and checks the grid, checkpoints and laps, win and loss rewards
 * stored in PlayerPrefs, the HUD, driving and upgrades, AI drivers in cars and on foot, rockets,
 * spare cars, camera and engine sound, and damage. Race tests call Play.Start, optionally seeding
 * prefs, then Play.Race, which clicks Apply, sets the level button's rival count and clicks the
 * level. Other tests load scene 2 and place cars with Car. Play.Drive holds throttle and steers at
 * the player's checkpoint target until its condition holds or 90 s pass.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class RaceTests {
	static LastOtmetka Tracker() {
		return Play.Player().GetComponent<LastOtmetka>();
	}

	/// <summary>
	/// World units per second; the HUD test multiplies by 3.6 to match the km/h text.
	/// </summary>
	static float Speed() {
		return Play.PlayerCar().GetComponent<Rigidbody>().velocity.magnitude;
	}

	/// <summary>
	/// With frames 0 no frame runs after the load, so the positions are the spawn grid itself. Six
	/// rivals plus the player fill seven seats, each with exactly one of user or AI control on. The
	/// player is at z -5, and the rivals fill x -10 to 10 in steps of 5 at z 0, with the sixth at
	/// (-10, 20). Power 2 gives motor_bonuce 1.6 and armour 1 gives 1.3.
	/// </summary>
	[Fact]
	public void PlayerStartsBehindTheGridAndEveryDriverIsSeated() {
		Play.Start(("carsPower_0", 2), ("carsArmor_0", 1));
		Play.Race(6, frames: 0);
		var cars = Play.All<SitPlaceCar>().Where(s => s.Character).ToList();
		Assert.Equal(7, cars.Count);
		Assert.All(cars, s => Assert.True(s.Character.GetComponent<DZUserHumanControll>().enabled != s.Character.GetComponent<DZAIHumanControl>().enabled));
		Assert.Equal(new Vector3(0, 0, -5), Play.PlayerCar().position);
		var grid = cars.Select(s => s.transform.root.position).Where(p => p.z >= 0).Select(p => (p.x, p.z)).OrderBy(p => p.z).ThenBy(p => p.x);
		Assert.Equal(new[] { (-10f, 0f), (-5f, 0f), (0f, 0f), (5f, 0f), (10f, 0f), (-10f, 20f) }, grid);
		Assert.Equal(1.6f, Play.PlayerCar().GetComponent<CarController>().motor_bonuce, 3);
		Assert.Equal(1.3f, Play.PlayerCar().GetComponent<DestrSysRoot>().armored, 3);
	}

	[Fact]
	public void CheckpointsCountInOrderAndStartAddsALap() {
		Play.Start();
		Play.Race(0);
		Assert.Null(GameObject.Find("Start").GetComponent<Renderer>());
		LastOtmetka lo = Tracker();
		Assert.True(Play.Drive(() => lo.Summari == 2));
		Assert.Equal(1, lo.Cur_lap);
		Assert.Equal("Checkpoint2", lo.CurOtmetkaTarget.name);
	}

	/// <summary>
	/// Dropping the car on Checkpoint3 out of order leaves Summari at 1 and puts the car back
	/// within 7 of Start. Then, parked at x 100, it stays put after 1.9 s and is back by 2.2 s.
	/// </summary>
	[Fact]
	public void WrongCheckpointOrStandingStillPutsTheRacerBack() {
		Play.Start();
		Play.Race(0);
		LastOtmetka lo = Tracker();
		Play.Drive(() => lo.Summari == 1);
		Vector3 start = GameObject.Find("Start").transform.position;
		Play.PlayerCar().position = GameObject.Find("Checkpoint3").transform.position;
		Play.Do("wait 0.1");
		Assert.Equal(1, lo.Summari);
		Assert.True(Vector3.Distance(Play.PlayerCar().position, start) < 7);

		Play.Do("axis Vertical 0", "wait 0.5");
		Play.PlayerCar().position = new Vector3(100, 0, 0);
		Play.PlayerCar().GetComponent<Rigidbody>().velocity = Vector3.zero;
		Play.Do("wait 1.9");
		Assert.Equal(100, Play.PlayerCar().position.x);
		Play.Do("wait 0.3");
		Assert.True(Vector3.Distance(Play.PlayerCar().position, start) < 7);
	}

	/// <summary>
	/// The condition records the top speed reached on each lap. Lap 1 tops at 70/3.6 ≈ 19.4 m/s.
	/// The win pays 1000 gold and writes XP 100, gameProgress 1 and Achievement_id2 1, with id1
	/// left at 0.
	/// </summary>
	[Fact]
	public void WinningPaysThePrizeSavesProgressAndStopsTheCar() {
		Play.Start();
		Play.Race(0);
		float lap1 = 0, lap2 = 0;
		Assert.True(Play.Drive(() => {
			if (GameObject.Find("WinPanel")) {
				return true;
			}
			if (Tracker().Cur_lap == 1) {
				lap1 = Math.Max(lap1, Speed());
			} else if (Tracker().Cur_lap == 2) {
				lap2 = Math.Max(lap2, Speed());
			}
			return false;
		}));
		// The leader is held to minSpeed until the last lap.
		Assert.Equal(70 / 3.6f, lap1, 1);
		Assert.True(lap2 > 25);
		Assert.Equal(1000, AchievementsManager.CurrentGold);
		Assert.Equal(new[] { 100, 1, 1, 0 }, new[] { "XP", "gameProgress", "Achievement_id2", "Achievement_id1" }.Select(PlayerPrefs.GetInt));
		Play.Do("wait 2");
		Assert.Equal(0, Play.All<SitPlaceCar>().First(s => s.Character).transform.root.GetComponent<Rigidbody>().velocity.magnitude, 1);
	}

	/// <summary>
	/// The 15-second wait gives the one rival a lead. Losing then gives 100 XP only, with no gold
	/// or progress, and shows Place 2.
	/// </summary>
	[Fact]
	public void LosingGivesXPAndTheLossScreenOnly() {
		Play.Start();
		Play.Race(1);
		Play.Do("wait 15");
		Assert.True(Play.Drive(() => GameObject.Find("LosePanel")));
		Assert.Equal(0, AchievementsManager.CurrentGold);
		Assert.Equal(100, PlayerPrefs.GetInt("XP"));
		Assert.Equal(0, PlayerPrefs.GetInt("gameProgress"));
		Assert.Equal("Place 2", Play.Text("Place"));
	}

	/// <summary>
	/// The show command returns the HUD as text. Quartering life gives a fill of 0.25, and 1000
	/// seat damage drops it to 0.
	/// </summary>
	[Fact]
	public void HudShowsLapPlaceSpeedLifeAndTheNextCheckpoint() {
		Play.Start();
		Play.Race(0);
		Play.Do("wait 0.2");
		Assert.Contains("TargetToMove: red", Host.Do("show"));
		Assert.Equal("Lap 1/2", Play.Text("Lap"));
		Play.Drive(() => Tracker().Summari == 1);
		Play.PlayerCar().GetComponent<DestrSysRoot>().life /= 4;
		string screen = Host.Do("show");
		Assert.Contains("TargetToMove: blue", screen);
		Assert.Contains("Place: Place 1", screen);
		Assert.Contains("Speed: " + (int)(Speed() * 3.6f) + " km/h", screen);
		Assert.Equal(0.25f, Play.Find<Image>("CarLife").fillAmount, 2);
		Play.Player().carSitting.Damage(1000);
		Play.Do("wait 0.1");
		Assert.Equal(0, Play.Find<Image>("CarLife").fillAmount);
		// Seated in another car, the bar shows that car's life.
		Play.Do("wait 3", "axis Vertical 1", "wait 0.1", "axis Vertical 0");
		Vector3 onFoot = Play.Player().transform.position;
		Car(Scenes.carB, onFoot.x + 3, onFoot.z);
		Play.Do("wait 3");
		Assert.Equal(1, Play.Find<Image>("CarLife").fillAmount, 2);
	}

	/// <summary>
	/// After 0.5 s the speed is 1 + (10 - 3) * 0.5 = 4.5, compared after rounding to whole units.
	/// Steering right for a second turns the car to face +x. Reverse for 3 s gives velocity against
	/// forward beyond 4.
	/// </summary>
	[Fact]
	public void AxesDriveSteerAndReverseTheCar() {
		Play.Start();
		Play.Race(0);
		Play.Do("axis Vertical 1", "wait 0.5");
		Assert.Equal(1 + (10 - 3) * 0.5f, Speed(), 0);
		Play.Do("wait 2", "axis Horizontal 1", "wait 1");
		Assert.True(Play.PlayerCar().forward.x > 0.95f);
		Play.Do("axis Horizontal 0", "axis Vertical -1", "wait 3");
		Vector3 v = Play.PlayerCar().GetComponent<Rigidbody>().velocity;
		Assert.True(Vector3.Dot(v, Play.PlayerCar().forward) < -4);
	}

	/// <summary>
	/// Power level 1 turns the middle term into 13, so 1 + (13 - 3) * 0.5 = 6.
	/// </summary>
	[Fact]
	public void MotorUpgradeScalesTheThrottle() {
		Play.Start(("carsPower_0", 1));
		Play.Race(0);
		Play.Do("axis Vertical 1", "wait 0.5");
		Assert.Equal(1 + (13 - 3) * 0.5f, Speed(), 0);
	}

	/// <summary>
	/// A tracker counts as a rival's when Is_ai is set or its AI control is on. Each must reach 2
	/// checkpoints within 8 s.
	/// </summary>
	[Fact]
	public void RivalsDriveToTheirCheckpoints() {
		Play.Start();
		Play.Race(2);
		Play.Do("wait 8");
		Assert.All(Play.All<LastOtmetka>().Where(l => l.Is_ai || l.GetComponent<DZAIHumanControl>().enabled), l => Assert.True(l.Summari >= 2));
	}

	/// <summary>
	/// Polls every half second for up to 60 s until the thrown-out AI sits again.
	/// </summary>
	[Fact]
	public void ThrownOutDriverWalksToAFreeCarAndIsSeated() {
		Play.Start();
		Play.Race(1);
		DZHumanController ai = Play.All<DZHumanController>().First(h => h.GetComponent<DZAIHumanControl>().enabled);
		Play.Do("wait 0.5");
		ai.carSitting.Damage(1000);
		Play.Do("wait 0.1");
		Assert.True(ai.GetRagdol());
		for (int i = 0; i < 120 && !ai.carSitting; i++) {
			Play.Do("wait 0.5");
		}
		Assert.NotNull(ai.carSitting);
	}

	/// <summary>
	/// The copy keeps AI control but not user control, and heading is degrees about y, so -90 faces
	/// -x.
	/// </summary>
	static Transform AIOnFoot(Vector3 position, float heading) {
		Transform ai = UnityEngine.Object.Instantiate(Scenes.driver.transform, position, Quaternion.Euler(0, heading, 0));
		ai.GetComponent<DZUserHumanControll>().enabled = false;
		return ai;
	}

	/// <summary>
	/// Both cars are empty. The one at z 90 is 60 away and the one at z 70 is 40 away; only the
	/// nearer counts.
	/// </summary>
	[Fact]
	public void AIOnFootWalksToTheNearestFreeCarWithinFifty() {
		Play.Start();
		Play.Race(0);
		DZHumanController ai = AIOnFoot(new Vector3(150, 0, 30), -90).GetComponent<DZHumanController>();
		UnityEngine.Object.Instantiate(Scenes.carA.transform, new Vector3(150, 0, 90), Quaternion.identity);
		SitPlaceCar near = Car(Scenes.carA, 150, 70).GetComponentInChildren<SitPlaceCar>();
		Play.Do("wait 20");
		Assert.Same(near, ai.carSitting);
	}

	/// <summary>
	/// It starts facing +z and must face -z within 3 s.
	/// </summary>
	[Fact]
	public void AIOnFootWithItsTargetStraightBehindTurnsAround() {
		Play.Start();
		Play.Race(0);
		Transform ai = AIOnFoot(new Vector3(0, 0, 200), 0);
		Play.Do("wait 3");
		Assert.True(ai.forward.z < -0.9f);
	}

	/// <summary>
	/// The wall is 4 wide across the path of an AI walking -x from x 200. It must go past x 198
	/// within a second, then move more than 1.5 off z 30 within five more.
	/// </summary>
	[Fact]
	public void BlockedAIOnFootSidestepsWithinASecondOrSo() {
		Play.Start();
		Play.Race(0);
		Transform ai = AIOnFoot(new Vector3(200, 0, 30), -90);
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(197, 1, 30);
		wall.AddComponent<BoxCollider>().size = new Vector3(1, 2, 4);
		Play.Do("wait 1");
		Assert.True(ai.position.x < 198);
		Play.Do("wait 4");
		Assert.True(Math.Abs(ai.position.z - 30) > 1.5f);
	}

	/// <summary>
	/// EmptyCars is switched off so the rival's car is the only other car. One launch empties the
	/// count and leaves one rocket. The second click, with none left, adds no further hit: the
	/// rival loses exactly one 300000.
	/// </summary>
	[Fact]
	public void RocketButtonSpendsARocketThatBlastsTheCarAhead() {
		Play.Start(("RocketCount", 1));
		Play.Race(1, frames: 0);
		GameObject.Find("EmptyCars").SetActive(false);
		DestrSysRoot rival = Play.All<SitPlaceCar>().First(s => s.Character && s.Character.GetComponent<DZAIHumanControl>().enabled).GetComponentInParent<DestrSysRoot>();
		Play.Do("wait 1.5");
		float life = rival.life;
		Play.Do("click RocketButton");
		Assert.Equal("0", Play.Text("RocketCount"));
		Assert.Equal(0, GarageCars.GetRocketCount());
		Assert.Single(Play.All<DZRocket>());
		Play.Do("wait 2", "click RocketButton");
		Assert.Equal(life - 300000, rival.life);
		Assert.Empty(Play.All<DZRocket>());
	}

	/// <summary>
	/// The target sits 2 to the side and 19.5 ahead, so the rocket passes beside it. Setting parent
	/// marks the launcher; the test then expects one explosion and one hit.
	/// </summary>
	[Fact]
	public void RocketPassingCloseBesideItsTargetBlowsUpOnce() {
		Play.Start();
		Play.Do("scene 2");
		DestrSysRoot launcher = Car(Scenes.carA, 40, 0), target = Car(Scenes.carA, 42, 19.5f);
		Play.Do("wait 0.2");
		float life = target.life;
		CarController car = launcher.GetComponent<CarController>();
		car.RocketLaunch().GetComponent<DZRocket>().parent = car;
		Play.Do("wait 0.5");
		Assert.Single(Play.All<DZExplosion>());
		Assert.Equal(life - 300000, target.life);
	}

	/// <summary>
	/// Turning the car round points the rocket away from the track. It still exists at 9.8 s and is
	/// gone at 10.1 s.
	/// </summary>
	[Fact]
	public void RocketWithNothingAheadVanishesAfterTenSeconds() {
		Play.Start(("RocketCount", 1));
		Play.Race(0);
		Play.PlayerCar().rotation = Quaternion.Euler(0, 180, 0);
		Play.Do("click RocketButton", "wait 9.8");
		Assert.Single(Play.All<DZRocket>());
		Play.Do("wait 0.3");
		Assert.Empty(Play.All<DZRocket>());
	}

	/// <summary>
	/// Two racers and one spare start at a spare point. One more spare appears by 5.1 s, and after
	/// 15.1 s there are 5: two humans plus three, and no more.
	/// </summary>
	[Fact]
	public void SpareCarsAppearEveryFiveSecondsUntilThreeMoreThanHumans() {
		Play.Start();
		Play.Race(1);
		Vector3[] points = Play.All<PointsForEmptyCars>().Select(p => p.transform.position).ToArray();
		Assert.Equal(3, Play.All<CarController>().Length);
		Assert.Contains(points, p => Play.All<SitPlaceCar>().Any(s => !s.Character && Vector3.Distance(p, s.transform.root.position) < 1));
		Play.Do("wait 5.1");
		Assert.Equal(4, Play.All<CarController>().Length);
		Play.Do("wait 10");
		Assert.Equal(5, Play.All<CarController>().Length);
	}

	/// <summary>
	/// Winning level 1 when progress is already 2 pays gold but keeps progress at 2 and leaves
	/// Achievement_id2 unset.
	/// </summary>
	[Fact]
	public void ReplayingAnOldLevelKeepsProgressAndItsAchievement() {
		Play.Start(("gameProgress", 2));
		Play.Race(0);
		Assert.True(Play.Drive(() => GameObject.Find("WinPanel")));
		Assert.Equal(new[] { 1000, 2, 0 }, new[] { "Gold", "gameProgress", "Achievement_id2" }.Select(PlayerPrefs.GetInt));
	}

	[Fact]
	public void CameraFollowsThePlayersCarWhoseEngineAloneIsHeard() {
		Play.Start();
		Play.Race(2);
		Play.Do("wait 0.1");
		Assert.Same(Play.PlayerCar().GetComponent<Rigidbody>(), CameraFollowCar.Inst.target);
		Assert.Equal(new[] { Play.PlayerCar() }, Play.All<CarAudio>().Where(a => a.enabled).Select(a => a.transform));
		Assert.True(Play.PlayerCar().GetComponent<AudioSource>().enabled);
	}

	/// <summary>
	/// A 50 kg box dropped onto the seat at 10 m/s throws him out. He is up after 3.1 s, still
	/// unseated 1.5 s later, and back in the same seat one second after that.
	/// </summary>
	[Fact]
	public void ThrownOutPlayerGetsUpAndAFreeSeatTakesHimTwoSecondsLater() {
		Play.Start();
		Play.Race(0);
		DZHumanController man = Play.Player();
		SitPlaceCar seat = man.carSitting;
		Play.Do("wait 1.5");
		GameObject box = new GameObject("Box");
		box.transform.position = seat.transform.position + Vector3.up * 0.4f;
		box.AddComponent<Rigidbody>().mass = 50;
		box.GetComponent<Rigidbody>().velocity = Vector3.down * 10;
		box.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
		Play.Do("wait 2.9", "axis Vertical 1", "wait 0.2", "axis Vertical 0");
		Assert.Null(man.carSitting);
		Assert.False(man.GetRagdol());
		Play.Do("wait 1.5");
		Assert.Null(man.carSitting);
		Play.Do("wait 1");
		Assert.Same(seat, man.carSitting);
	}

	/// <summary>
	/// Seat hits add up: 90 keeps him seated, and 20 more, 110 in all, throws him out ragdolled.
	/// </summary>
	[Fact]
	public void SeatHitsPileUpUntilTheDriverIsThrownOut() {
		Play.Start();
		Play.Race(0);
		DZHumanController man = Play.Player();
		SitPlaceCar seat = man.carSitting;
		seat.Damage(90);
		Assert.Same(seat, man.carSitting);
		seat.Damage(20);
		Assert.Null(man.carSitting);
		Assert.True(man.GetRagdol());
	}

	/// <summary>
	/// Spawns the prefab at ground level, unrotated, and returns its root damage component.
	/// </summary>
	static DestrSysRoot Car(GameObject prefab, float x, float z) {
		return UnityEngine.Object.Instantiate(prefab.transform, new Vector3(x, 0, z), Quaternion.identity).GetComponent<DestrSysRoot>();
	}

	/// <summary>
	/// Car a at z 20 is sent at 20 m/s into b at z 30. A rotation w below 0.9999 means a part of b
	/// has turned by more than about 1.6 degrees. The sparks are gone within a second.
	/// </summary>
	[Fact]
	public void CarsThatMeetLoseLifeDentAndSparkInFrontOfTheCamera() {
		Play.Start();
		Play.Do("scene 2");
		DestrSysRoot a = Car(Scenes.carA, 0, 20), b = Car(Scenes.carB, 0, 30);
		Play.Do("wait 0.2");
		float la = a.life, lb = b.life;
		a.GetComponent<Rigidbody>().velocity = Vector3.forward * 20;
		Play.Do("wait 0.4");
		Assert.True(a.life < la && b.life < lb);
		Assert.Contains(b.GetComponentsInChildren<MeshRenderer>(), r => r.transform.localRotation.w < 0.9999f);
		Assert.NotNull(GameObject.Find("Sparks"));
		Play.Do("wait 1");
		Assert.Null(GameObject.Find("Sparks"));
	}

	/// <summary>
	/// Both cars fall at 10 m/s. The plain loss must lie between 32000 and 35200, and armour 2
	/// halves it. The hood is the first detachable part without a WheelCollider; 16001 damage frees
	/// it with a Rigidbody. Unity's == null is true once it is destroyed, within 10 s.
	/// </summary>
	[Fact]
	public void LandingDamageIsSpeedTimesMassAndPartsDivideItByArmour() {
		Play.Start();
		Play.Do("scene 2");
		DestrSysRoot plain = Car(Scenes.carA, -40, 20), armoured = Car(Scenes.carA, -50, 20);
		armoured.armored = 2;
		Play.Do("wait 0.2");
		float[] before = { plain.life, armoured.life };
		foreach (DestrSysRoot car in new[] { plain, armoured }) {
			car.transform.position += Vector3.up;
			car.GetComponent<Rigidbody>().velocity = Vector3.down * 10;
		}
		Play.Do("wait 0.3");
		float loss = before[0] - plain.life;
		Assert.InRange(loss, 4 * 10 * 800, 4 * 11 * 800);
		Assert.Equal(loss / 2, before[1] - armoured.life, 0);

		DestrSysDetachebleComp hood = plain.GetComponentsInChildren<DestrSysDetachebleComp>().First(d => !d.GetComponent<WheelCollider>());
		hood.Damage(20 * 800 + 1);
		Assert.Null(hood.transform.parent);
		Assert.NotNull(hood.GetComponent<Rigidbody>());
		Play.Do("wait 10");
		Assert.True(hood == null);
	}

	/// <summary>
	/// Losing one wheel keeps the driver. Losing the second throws him out, adds a Wreck child,
	/// leaves two detachable parts and destroys the car within 10 s.
	/// </summary>
	[Fact]
	public void LosingASecondWheelWrecksTheCar() {
		Play.Start();
		Play.Race(0);
		DZHumanController man = Play.Player();
		Transform car = Play.PlayerCar();
		var wheels = car.GetComponentsInChildren<WheelCollider>().Select(w => w.GetComponent<DestrSysDetachebleComp>()).ToArray();
		wheels[0].Damage(1e9f);
		Play.Do("wait 0.1");
		Assert.NotNull(man.carSitting);
		wheels[1].Damage(1e9f);
		Play.Do("wait 0.1");
		Assert.Null(man.carSitting);
		Assert.True(man.GetRagdol());
		Assert.Equal(car, GameObject.Find("Wreck").transform.parent);
		Assert.Equal(2, car.GetComponentsInChildren<DestrSysDetachebleComp>().Length);
		Play.Do("wait 10");
		Assert.True(car == null);
	}

	/// <summary>
	/// The blast is at z 25: the car at z 20 takes one hit of 300000, from 250000 to -50000, and
	/// the car at z 33 takes none. Destroying the near car sets Achievement_id3 and leaves it with
	/// no seats.
	/// </summary>
	[Fact]
	public void BlastHitsEachCarWithinFiveOnceAndAWreckCountsForTheAchievement() {
		Play.Start();
		Play.Do("scene 2");
		DestrSysRoot near = Car(Scenes.carA, 0, 20), far = Car(Scenes.carA, 0, 33);
		Play.Do("wait 0.2");
		near.life = 250000;
		float farLife = far.life;
		UnityEngine.Object.Instantiate(Scenes.explosion.transform, new Vector3(0, 1, 25), Quaternion.identity);
		Play.Do("wait 0.1");
		Assert.Equal(-50000, near.life);
		Assert.Equal(farLife, far.life);
		Assert.Equal(1, PlayerPrefs.GetInt("Achievement_id3"));
		Assert.Empty(near.GetComponentsInChildren<SitPlaceCar>());
	}
}
