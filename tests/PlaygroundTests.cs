/*
 * Checks the on-foot character in the level loaded by the scene 2 command: ragdoll and getting up,
 * jumping, carrying the box, fight mode, ledges, steps, knock-downs, kicks, the follow camera, the
 * stair-dismount scorer and a foot-driven body. Each test calls Playground for a fresh host, save
 * folder and character. It then steers that character with key, axis, down, up and wait commands
 * through Play.Do, which fails the test if any command answers with text. Between commands it
 * reads component state directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaygroundTests {
	static DZHumanController Playground() {
		Play.Start();
		Play.Do("scene 2", "wait 2");
		return Play.Player();
	}

	/// <summary>
	/// GetComponentsInChildren lists the object's own component first, and the camera test shows
	/// the character root has a Rigidbody, so index 1 is the first body in its children, taken here
	/// as the hips.
	/// </summary>
	static Rigidbody Hips(DZHumanController man) {
		return man.GetComponentsInChildren<Rigidbody>()[1];
	}

	/// <summary>
	/// Two presses cancel out, so the third leaves him ragdolled with the animator off and the hips
	/// loose and lowered. Forward input held 2.5 s after the fall does not raise him, but at 3.1 s
	/// it has, and the hips return to kinematic at local height 1.
	/// </summary>
	[Fact]
	public void RTogglesTheRagdollAndInputGetsUpOnlyAfterThreeSeconds() {
		DZHumanController man = Playground();
		Play.Do("key R", "key R");
		Assert.False(man.GetRagdol());
		Play.Do("key R", "wait 0.5");
		Assert.True(man.GetRagdol());
		Assert.False(man.GetComponent<Animator>().enabled);
		Assert.False(Hips(man).isKinematic);
		Assert.True(Hips(man).transform.localPosition.y < 0.9f);
		Play.Do("axis Vertical 1", "wait 2");
		Assert.True(man.GetRagdol());
		Play.Do("wait 0.6", "axis Vertical 0");
		Assert.False(man.GetRagdol());
		Assert.True(Hips(man).isKinematic);
		Assert.Equal(1, Hips(man).transform.localPosition.y);
	}

	/// <summary>
	/// The second jump comes about 3.2 s after the fall and 0.1 s after getting up, yet he stays at
	/// 0, so the two-second lockout runs from getting up, not from falling.
	/// </summary>
	[Fact]
	public void JumpRisesAndLandsButNotWithinTwoSecondsOfARagdoll() {
		DZHumanController man = Playground();
		Play.Do("down Jump", "wait 0.3", "up Jump");
		Assert.True(man.transform.position.y > 1);
		Play.Do("wait 1");
		Assert.Equal(0, man.transform.position.y, 2);

		Play.Do("key R", "wait 3.1", "axis Vertical 1", "wait 0.1", "axis Vertical 0", "down Jump", "wait 0.3", "up Jump");
		Assert.Equal(0, man.transform.position.y, 2);
	}

	/// <summary>
	/// After the drop the box rests at y 0.2, checked to two decimals, with no parent.
	/// </summary>
	[Fact]
	public void EGrabsTheBoxIntoTheRightHandAndDropsIt() {
		Playground();
		Transform box = GameObject.Find("Box").transform;
		Play.Do("key E", "wait 0.5");
		Assert.Equal("RightHand", box.parent.name);
		Assert.True(box.GetComponent<Rigidbody>().isKinematic);
		Play.Do("key E", "wait 1");
		Assert.Null(box.parent);
		Assert.Equal(0.2f, box.position.y, 2);
	}

	/// <summary>
	/// In fight mode, half a second of full right input leaves forward.z at 1. Once fight mode is
	/// off, the same input turns him.
	/// </summary>
	[Fact]
	public void TabTogglesFightModeWhichStopsTurningOnTheSpot() {
		DZHumanController man = Playground();
		Play.Do("key Tab", "axis Horizontal 1", "wait 0.5");
		Assert.True(man.GetComponent<Animator>().GetBool("FightingMode"));
		Assert.Equal(1, man.transform.forward.z, 3);
		Play.Do("key Tab", "wait 0.5");
		Assert.True(man.transform.forward.z < 0.9f);
	}

	/// <summary>
	/// One second left, then 1.5 s forward brings him to the ledge. Jump makes the body kinematic
	/// at the given height and sets the Zacep flag. Releasing Jump and pushing forward sets ZacepUp
	/// within 0.1 s.
	/// </summary>
	[Fact]
	public void JumpAtALedgeHangsAndForwardClimbs() {
		DZHumanController man = Playground();
		Play.Do("axis Horizontal -1", "wait 1", "axis Horizontal 0", "axis Vertical 1", "wait 1.5", "axis Vertical 0", "down Jump", "wait 0.5");
		Assert.True(man.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(2.2f - 1.6f, man.transform.position.y, 2);
		Assert.True(man.GetComponent<Animator>().GetBool("Zacep"));
		Play.Do("up Jump", "axis Vertical 1", "wait 0.1");
		Assert.True(man.GetComponent<Animator>().GetBool("ZacepUp"));
	}

	/// <summary>
	/// After 2.6 s of walking he is on a rise 0.2 high at x 4 to 6, reached without a jump. 1.6 s
	/// later, at x 8.5 to 9.2, the body has turned kinematic.
	/// </summary>
	[Fact]
	public void LowRisesAreSteppedUpAndKneeHighOnesStartTheStepOver() {
		DZHumanController man = Playground();
		Play.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0", "axis Vertical 1", "wait 2.6");
		Assert.Equal(0.2f, man.transform.position.y, 2);
		Assert.InRange(man.transform.position.x, 4, 6);
		Play.Do("wait 1.6");
		Assert.True(man.GetComponent<Rigidbody>().isKinematic);
		Assert.InRange(man.transform.position.x, 8.5f, 9.2f);
	}

	/// <summary>
	/// A drop from y 3 leaves him standing and one from y 7 ragdolls him. Playground is called
	/// again so the box half starts upright. The box at 4 m/s does nothing, but set 2 ahead at
	/// height 1 and sent at 8 m/s it knocks him down.
	/// </summary>
	[Fact]
	public void FastBodiesAndHardLandingsKnockTheCharacterDown() {
		DZHumanController man = Playground();
		man.transform.position = new Vector3(0, 3, -3);
		Play.Do("wait 2");
		Assert.False(man.GetRagdol());
		man.transform.position = new Vector3(0, 7, -3);
		Play.Do("wait 2");
		Assert.True(man.GetRagdol());

		man = Playground();
		Rigidbody box = GameObject.Find("Box").GetComponent<Rigidbody>();
		box.velocity = new Vector3(0, 0, -4);
		Play.Do("wait 0.3");
		Assert.False(man.GetRagdol());
		box.transform.position = new Vector3(0, 1, 2);
		box.velocity = new Vector3(0, 0, -8);
		Play.Do("wait 0.3");
		Assert.True(man.GetRagdol());
	}

	/// <summary>
	/// The held box leaves the hand at about 10 m/s along z. The second character is a copy of the
	/// driver prefab with tracker, AI and user control disabled, set 0.8 ahead; only it falls.
	/// </summary>
	[Fact]
	public void KickThrowsTheHeldBodyOrKnocksAnotherCharacterDown() {
		DZHumanController man = Playground();
		Rigidbody box = GameObject.Find("Box").GetComponent<Rigidbody>();
		Play.Do("key E", "wait 0.6");
		man.MakeKick();
		Play.Do("wait 0.4");
		Assert.Null(box.transform.parent);
		Assert.Equal(10, box.velocity.z, 0);

		Transform other = Object.Instantiate(Scenes.driver.transform, new Vector3(0, 0, 0.8f), Quaternion.identity);
		other.GetComponent<LastOtmetka>().enabled = false;
		other.GetComponent<DZAIHumanControl>().enabled = false;
		other.GetComponent<DZUserHumanControll>().enabled = false;
		Play.Do("wait 0.5");
		man.MakeKick();
		Play.Do("wait 0.4");
		Assert.True(other.GetComponent<DZHumanController>().GetRagdol());
		Assert.False(man.GetRagdol());
	}

	/// <summary>
	/// The camera target moves from the root Rigidbody to the hips within 0.1 s of ragdolling.
	/// </summary>
	[Fact]
	public void CameraFollowsTheCharacterOnFootThenItsRagdollBody() {
		DZHumanController man = Playground();
		Assert.Same(man.GetComponent<Rigidbody>(), CameraFollowCar.Inst.target);
		Play.Do("key R", "wait 0.1");
		Assert.Same(Hips(man), CameraFollowCar.Inst.target);
	}

	/// <summary>
	/// Nothing scores in the first second. After Space, three labels of at least 500 each are
	/// fading, and their sum equals the score. They are gone a second later, and two seconds after
	/// that the score still equals their sum, so no further hits counted.
	/// </summary>
	[Fact]
	public void StairDismountScoresHardHitsAndPopsFadingLabels() {
		Playground();
		StairDismount toy = Play.Find<StairDismount>("StairDismount");
		Play.Do("wait 1");
		Assert.Equal(0, toy.score);
		Play.Do("key Space", "wait 0.9");
		TextMesh[] labels = Play.All<TextMesh>();
		Assert.Equal(3, labels.Length);
		Assert.All(labels, l => Assert.True(int.Parse(l.text) >= 500 && l.color.a < 1));
		Assert.Equal(toy.score, labels.Sum(l => int.Parse(l.text)));
		Play.Do("wait 1");
		Assert.Empty(Play.All<TextMesh>());
		Play.Do("wait 2");
		Assert.Equal(labels.Sum(l => int.Parse(l.text)), toy.score);
	}

	/// <summary>
	/// At rest every foot reports 1 and the body holds its height near 0. Sunk to -0.3 at x 20,
	/// every foot reports 2 and the body rises to about -0.2. Lifting one foot a unit makes the
	/// body sink below -0.5.
	/// </summary>
	[Fact]
	public void FootDrivenBodyFallsStandsAndRisesWhenSunk() {
		Playground();
		Transform body = GameObject.Find("FootBody").transform;
		FootPlacementData[] feet = body.GetComponentsInChildren<FootPlacementData>();
		Assert.All(feet, f => Assert.Equal(1, f.onGraund));
		float y = body.position.y;
		Assert.Equal(0, y, 1);
		Play.Do("wait 1");
		Assert.Equal(y, body.position.y);

		body.position = new Vector3(20, -0.3f, 0);
		Play.Do("wait 1");
		Assert.All(feet, f => Assert.Equal(2, f.onGraund));
		Assert.Equal(-0.2f, body.position.y, 1);

		feet[0].transform.localPosition = Vector3.up;
		Play.Do("wait 0.5");
		Assert.True(body.position.y < -0.5f);
	}
}
