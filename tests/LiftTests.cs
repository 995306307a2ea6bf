/*
 * Checks that a lift raises a player who stands on it or enters its trigger. It parents the player
 * to the lifting object, plays LiftUp with its sound and takes control away until the ride ends,
 * then plays LiftDown once the player is off. Player and Lift build the tag, layer, collider,
 * animation and audio these scripts look for.
 */
using UnityEngine;
using Xunit;

public class LiftTests : SceneTest
{
	private const int playerLayer = 8;

	private static PlayerController Player(Vector3 position) {
		PlayerController player = Make<PlayerController>("Player");
		player.gameObject.tag = "Player";
		player.gameObject.layer = playerLayer;
		player.gameObject.AddComponent<BoxCollider>();
		player.transform.position = position;
		return player;
	}

	private static Transform Lift(string name) {
		GameObject lift = Make(name);
		lift.AddComponent<Animation>();
		lift.AddComponent<AudioSource>();
		return lift.transform;
	}

	[Fact]
	public void APlayerOnTopIsLiftedAndGetsControlBack() {
		GUIMaster.isRestartPressed = false;
		GameMaster.instance = Make<GameMaster>("GameMaster");
		// A mask with only bit 8 set (256) covers playerLayer.
		GameMaster.instance.playerLayerMask = 1 << playerLayer;
		Transform lift = Lift("Lifter");
		lift.gameObject.AddComponent<Lifter>().lifterUpSFX = Clip(0.3f);
		Transform top = Make("TopLifter", lift).transform;
		// At y 0.8 the player stands on the lift at the origin; the move to x 3 below takes it
		// off.
		PlayerController player = Player(new Vector3(0, 0.8f, 0));

		Engine.Frame(frame);
		Assert.False(player.canControl);
		Assert.Same(top, player.transform.parent);
		Assert.True(lift.animation.IsPlaying("LiftUp"));
		Assert.True(lift.audio.isPlaying);
		// Control returns between 0.55 and 0.65 seconds into the ride, and the player is
		// unparented.
		Engine.Run(0.55f);
		Assert.False(player.canControl);
		Engine.Run(0.1f);
		Assert.True(player.canControl);
		Assert.Null(player.transform.parent);

		player.transform.position = new Vector3(3, 0.8f, 0);
		Engine.Frame(frame);
		Assert.True(lift.animation.IsPlaying("LiftDown"));
	}

	[Fact]
	public void TheTriggerLiftsAControllablePlayerOnceUntilItLeaves() {
		Transform lift = Lift("Lifter");
		LifterTrigger trigger = Make<LifterTrigger>("Trigger", lift);
		PlayerController player = Player(new Vector3(0, 1, 0));
		Collider collider = player.GetComponent<BoxCollider>();
		Engine.Frame(frame);

		trigger.gameObject.SendMessage("OnTriggerStay", collider);
		Assert.False(player.canControl);
		Assert.Same(trigger.transform, player.transform.parent);
		Assert.True(lift.animation.IsPlaying("LiftUp"));
		Engine.Run(0.6f);
		Assert.True(player.canControl);
		Assert.Null(player.transform.parent);
		// A second stay while the player is still inside does not lift again.
		trigger.gameObject.SendMessage("OnTriggerStay", collider);
		Assert.True(player.canControl);

		trigger.gameObject.SendMessage("OnTriggerExit", collider);
		Assert.True(lift.animation.IsPlaying("LiftDown"));
		// After the exit, a stay is ignored while the player has no control or is flipping, and it
		// lifts again once both are clear.
		player.canControl = false;
		trigger.gameObject.SendMessage("OnTriggerStay", collider);
		Assert.Null(player.transform.parent);
		player.canControl = true;
		player.isFlipping = true;
		trigger.gameObject.SendMessage("OnTriggerStay", collider);
		Assert.Null(player.transform.parent);
		player.isFlipping = false;
		trigger.gameObject.SendMessage("OnTriggerStay", collider);
		Assert.False(player.canControl);
	}
}
