using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// The host's part that Unity's editor data would be: the prefabs (built once, as assets) and the
/// builders of scene 0 (menu), 1 (race) and 2 (playground).
/// </summary>
public static class Scenes {
	/// <summary>
	/// Set once in Setup, then handed to components by the scene builders.
	/// </summary>
	public static GameObject carA, carB, driver, rocket, explosion, sparks, scoreText;

	/// <summary>Builds the prefabs and registers the scenes; PlayerPrefs go to dataPath.</summary>
	public static void Setup(string dataPath) {
		Application.persistentDataPath = dataPath;
		// Objects made in this callback are assets, not scene objects, so none of them wakes or
		// turns up in a search. The order matters: the rocket needs the explosion, and each car
		// needs the rocket and the sparks made before it.
		Engine.BuildAssets(() => {
			sparks = new GameObject("Sparks");
			explosion = new GameObject("Explosion");
			explosion.AddComponent<DZExplosion>();
			rocket = new GameObject("Rocket");
			rocket.AddComponent<DZRocket>().vzriv = explosion.transform;
			scoreText = new GameObject("ScoreText");
			scoreText.AddComponent<TextMesh>();
			scoreText.AddComponent<ScoreTextScript>();
			carA = Car("Hatchback", 800);
			carB = Car("Truck", 1500);
			driver = Driver("Driver", true);
		});
		SceneManager.Register(0, Menu);
		SceneManager.Register(1, Race);
		SceneManager.Register(2, Playground);
	}

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static BoxCollider Box(GameObject go, float x, float y, float z, float cy = 0) {
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(x, y, z);
		c.center = new Vector3(0, cy, 0);
		return c;
	}

	static T Add<T>(GameObject go, Action<T> set) where T : Component, new() {
		T c = go.AddComponent<T>();
		set(c);
		return c;
	}

	/// <summary>A car whose root stands on the ground: wheels, body parts and a seat above the body.</summary>
	static GameObject Car(string name, float mass) {
		GameObject car = Obj(name);
		car.AddComponent<Rigidbody>().mass = mass;
		// The body box spans 0.5 to 1.1 above the root. Wheels of radius 0.4 at height 0.4 reach
		// down to 0, so the car stands on the ground.
		Box(car, 2, 0.6f, 4, 0.8f);
		Add<CarController>(car, c => c.rocket = rocket.transform);
		Add<DestrSysRoot>(car, d => d.sparks = sparks.transform);
		car.AddComponent<AudioSource>().enabled = false;
		car.AddComponent<CarAudio>().enabled = false;
		car.AddComponent<CarAIControl>();
		car.AddComponent<CarUserControl>();
		foreach (var (x, z) in new[] { (-1f, 1.4f), (1f, 1.4f), (-1f, -1.4f), (1f, -1.4f) }) {
			GameObject wheel = Obj("Wheel", car.transform, x, 0.4f, z);
			wheel.AddComponent<WheelCollider>().radius = 0.4f;
			Part(wheel);
		}
		foreach (var (part, z) in new[] { ("Hood", 1.4f), ("Trunk", -1.5f) }) {
			Box(Part(Obj(part, car.transform, 0, 1.2f, z)), 1.8f, 0.2f, 1);
		}
		GameObject seat = Obj("Seat", car.transform, 0, 1.2f, -0.2f);
		Box(seat, 1, 0.2f, 1);
		seat.AddComponent<SitPlaceCar>();
		Obj("Wreck", seat.transform).SetActive(false);
		return car;
	}

	static GameObject Part(GameObject go) {
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<DestrSysDetachebleComp>();
		return go;
	}

	/// <summary>A character; a racer also has the AI and the checkpoint tracker.</summary>
	static GameObject Driver(string name, bool racer) {
		GameObject man = Obj(name);
		man.AddComponent<Rigidbody>().mass = 80;
		// It is 1.8 tall and centred at 0.9, so it runs from the feet at the root up to 1.8.
		Box(man, 0.5f, 1.8f, 0.5f, 0.9f);
		Add<Animator>(man, a => {
			a.walkSpeed = 3;
			// This array is parallel to eventMethods: the trigger at each index calls the method
			// at the same index, so both arrays must keep one length.
			a.eventTriggers = new[] { "Grab", "KickT1", "KickT2", "KickT3", "KickT4" };
			a.eventMethods = new[] { "GrabEventTakeEnter", "KickAnimEvent", "KickAnimEvent", "KickAnimEvent", "KickAnimEvent" };
		});
		man.AddComponent<DZHumanController>();
		man.AddComponent<DZUserHumanControll>();
		if (racer) {
			man.AddComponent<DZAIHumanControl>();
			man.AddComponent<LastOtmetka>();
		}
		GameObject hips = Obj("Hips", man.transform, 0, 1, 0);
		// Kinematic, so the physics step neither drops nor pushes the hips.
		hips.AddComponent<Rigidbody>().isKinematic = true;
		Box(hips, 0.3f, 0.2f, 0.3f);
		Obj("RightHand", man.transform, 0.3f, 1, 0.4f);
		return man;
	}

	static void Ground() {
		// The ground is 1 thick and centred at -0.5, so its top is at height 0.
		Box(Obj("Ground", null, 0, -0.5f, 0), 1000, 1, 1000);
	}

	static T Ui<T>(string name, Transform parent = null) where T : Component, new() {
		return Obj(name, parent).AddComponent<T>();
	}

	static Button Btn(string name, Transform parent, Action click) {
		Button b = Ui<Button>(name, parent);
		if (click != null) {
			b.onClick.AddListener(() => click());
		}
		return b;
	}

	static void Menu() {
		Ground();
		Obj("Main Camera", null, 0, 3, -10).AddComponent<Camera>();
		Obj("MainMenu").AddComponent<MainMenu>();
		Ui<Text>("Balance").gameObject.AddComponent<ShowCurrentBalance>();
		GameObject garage = Obj("Garage");
		GameObject levels = Obj("Levels");
		GarageCars g = garage.AddComponent<GarageCars>();
		// These arrays are all indexed by car, so they must keep the same length: the Hatchback
		// costs 0 and the Truck 2000.
		g.carsPrefs = new[] { carA.transform, carB.transform };
		g.carsPrices = new[] { 0, 2000 };
		g.carsIsByed = new bool[2];
		g.motorUpgrades = new int[2];
		g.armorUpgrades = new int[2];
		g.price = Ui<Text>("Price", garage.transform);
		g.armor = Ui<Text>("Armor", garage.transform);
		g.motor = Ui<Text>("Motor", garage.transform);
		g.rocketCountText = Ui<Text>("Rockets", garage.transform);
		Btn("Next", garage.transform, g.SelectNextCar);
		Btn("Prev", garage.transform, g.SelectPrevCar);
		g.btnBayCar = Btn("Buy", garage.transform, g.BaySelectedCar).transform;
		g.btnUpArmor = Btn("ArmorUp", garage.transform, g.BayArmor).transform;
		g.btnUpPower = Btn("PowerUp", garage.transform, g.BayPower).transform;
		Btn("BuyRocket", garage.transform, g.BayRocket);
		g.btnApplyCar = Btn("Apply", garage.transform, null).transform;
		Add<ShowPanel>(g.btnApplyCar.gameObject, s => { s.hidePanel = garage.transform; s.showPanel = levels.transform; });

		Add<ShowPanel>(Btn("Back", levels.transform, null).gameObject, s => { s.hidePanel = levels.transform; s.showPanel = garage.transform; });
		GameObject list = Obj("LevelList", levels.transform);
		list.AddComponent<ScrollRect>();
		list.AddComponent<AutoScrollRect>().scrollTime = 5;
		for (int i = 0; i < 3; i++) {
			Button b = Btn("Level" + (i + 1), list.transform, null);
			b.gameObject.AddComponent<Image>();
			b.gameObject.AddComponent<Animator>().enabled = false;
			// Add runs the setter at once, so each button takes the i of its own pass. Level1 gets
			// 2 laps, 1 AI and 1000, and Level3 gets 4 laps, 3 AI and 3000.
			Add<RacingLevelBtn>(b.gameObject, r => { r.btnIndex = i; r.lapsCount = i + 2; r.aiCount = i + 1; r.bonuceMoney = 1000 * (i + 1); });
		}
		// The panel starts hidden, so Find and the screen skip the level list until it is shown.
		levels.SetActive(false);
	}

	/// <summary>Checkpoint corners of the loop, the first one "Start", each facing along the track.</summary>
	public static readonly Vector3[] Track = { new Vector3(0, 0, 30), new Vector3(0, 0, 110), new Vector3(60, 0, 110), new Vector3(60, 0, -40), new Vector3(0, 0, -40) };

	static void Race() {
		Ground();
		var marks = new Otmetka[Track.Length];
		for (int i = 0; i < Track.Length; i++) {
			GameObject m = Obj(i == 0 ? "Start" : "Checkpoint" + i, null, Track[i].x, 0, Track[i].z);
			// Each checkpoint faces the next corner, and the last one wraps round to face Start.
			m.transform.forward = Track[(i + 1) % Track.Length] - Track[i];
			// A trigger 24 wide and 6 high, reaching from 1 below the ground to 5 above it.
			Box(m, 24, 6, 24, 2).isTrigger = true;
			m.AddComponent<MeshRenderer>();
			marks[i] = m.AddComponent<Otmetka>();
		}
		// This is a second pass because every mark must exist before it is linked; the last mark
		// leads back to Start.
		for (int i = 0; i < Track.Length; i++) {
			marks[i].posible_way = new[] { marks[(i + 1) % Track.Length] };
		}
		Add<RacingLevelInit>(Obj("RacingLevelInit"), r => {
			r.carsPrefs = new[] { carA.transform, carB.transform };
			r.charPrefs = new[] { driver.transform };
			r.playersCar = carA.transform;
			r.playersChar = driver.transform;
		});
		Obj("Main Camera").AddComponent<Camera>().gameObject.AddComponent<CameraFollowCar>();
		Text lap = Ui<Text>("Lap");
		lap.text = "Lap ";
		lap.gameObject.AddComponent<ShowCurLap>();
		Text place = Ui<Text>("Place");
		place.text = "Place ";
		place.gameObject.AddComponent<ShowCurPlace>();
		Ui<Text>("Speed").gameObject.AddComponent<ShowCurSpeed>();
		Ui<Image>("CarLife").gameObject.AddComponent<ShowCurCarLife>();
		Button rocketBtn = Btn("RocketButton", null, null);
		Ui<Text>("RocketCount", rocketBtn.transform);
		rocketBtn.gameObject.AddComponent<DZRocketLunchBtn>();
		GameObject target = Obj("TargetToMove");
		target.AddComponent<TargetToMove>();
		Obj("Marker", target.transform).AddComponent<MeshRenderer>();
		GameObject spare = Obj("EmptyCars");
		spare.AddComponent<GenerateEmptyCars>().carsPrefs = new[] { carA.transform, carB.transform };
		foreach (var (x, z) in new[] { (-25, 10), (30, 40), (-25, 80) }) {
			Obj("CarPoint", spare.transform, x, 0, z).AddComponent<PointsForEmptyCars>();
		}
		GameMenu menu = Obj("GameMenu").AddComponent<GameMenu>();
		menu.winPanel = EndPanel("WinPanel", "You won!");
		menu.losePanel = EndPanel("LosePanel", "You lost");
	}

	static Transform EndPanel(string name, string text) {
		GameObject panel = Obj(name);
		Ui<Text>(name + "Text", panel.transform).text = text;
		Btn("Menu", panel.transform, null).gameObject.AddComponent<LoadScene>().scInd = 0;
		panel.SetActive(false);
		return panel.transform;
	}

	static void Playground() {
		Ground();
		GameObject player = Driver("Player", false);
		// A 0.4 cube centred at 0.2 rests on the ground.
		Box(Add<Rigidbody>(Obj("Box", null, 0, 0.2f, 1), r => r.mass = 5).gameObject, 0.4f, 0.4f, 0.4f);
		Box(Obj("Wall", null, -6, 0, 0), 2, 2.2f, 6, 1.1f);
		Box(Obj("LowStep", null, 5, 0, 0), 2, 0.2f, 4, 0.1f);
		Box(Obj("KneeStep", null, 10, 0, 0), 2, 0.6f, 4, 0.3f);

		StairDismount dismount = Obj("StairDismount").AddComponent<StairDismount>();
		dismount.scoreTextTemplate = scoreText;
		for (int i = 0; i < 4; i++) {
			// Stair i stands at x -20 - 2i, and the tops of the four stairs are at 8, 6, 4 and 2.
			// The ragdoll starts at 10, above the tallest one.
			Box(Obj("Stair" + i, null, -20 - i * 2, 0, 20), 2, 2 * (4 - i), 4, 4 - i);
		}
		GameObject ragdoll = Obj("Ragdoll", null, -20, 10, 20);
		ragdoll.AddComponent<Animator>();
		ragdoll.AddComponent<RagdollScript>();
		foreach (var (part, y) in new[] { ("Head", 1.6f), ("Torso", 1f), ("Legs", 0.3f) }) {
			GameObject p = Obj(part, ragdoll.transform, 0, y, 0);
			p.AddComponent<Rigidbody>();
			Box(p, 0.4f, 0.5f, 0.3f);
			p.AddComponent<RagdollPartScript>().mainScript = dismount;
		}

		GameObject body = Obj("FootBody", null, 20, 1, 0);
		body.AddComponent<Rigidbody>();
		body.AddComponent<Animator>();
		body.AddComponent<DZCharController>();
		Obj("FootL", body.transform, -0.2f).AddComponent<FootPlacementData>();
		Obj("FootR", body.transform, 0.2f).AddComponent<FootPlacementData>();
		Obj("Main Camera").AddComponent<Camera>().gameObject.AddComponent<CameraFollowCar>();
	}
}
