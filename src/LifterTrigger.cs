/*
 * A trigger-based lifter. While a controllable, non-flipping player stays inside and
 * processTrigger is set, it takes control, parents the player to this object and plays the
 * parent's LiftUp, then releases the player after 0.6 seconds. Leaving the trigger plays LiftDown
 * and arms the trigger again.
 */
using System.Collections;
using UnityEngine;

public class LifterTrigger : MonoBehaviour
{
	private Animation lifterAnimation;
	private bool isInCoroutine;
	public bool processTrigger = true;

	private void Start()
	{
        lifterAnimation = transform.parent.animation;
	}

	void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player" && !isInCoroutine && processTrigger && !other.GetComponent<PlayerController>().isFlipping && other.GetComponent<PlayerController>().canControl)
		{
			StartCoroutine(LiftUp(other));
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			lifterAnimation.Play("LiftDown");
			processTrigger = true;
		}
	}

	IEnumerator LiftUp(Collider other)
	{
		other.GetComponent<PlayerController>().canControl = false;
		// Cleared so a player who remains inside after the lift does not start it again; only
		// OnTriggerExit sets it back.
		processTrigger = false;
	   	other.transform.parent = transform;
		lifterAnimation.Play("LiftUp");
		yield return new WaitForSeconds(0.6f);
		other.GetComponent<PlayerController>().canControl = true;
	   	other.transform.parent = null;
	}

	IEnumerator LiftDown(Collider other)
	{
		lifterAnimation.Play("LiftDown");

		yield return new WaitForSeconds(0.6f);
		processTrigger = true;
	}
}
