/*
 * Shows the GUI master's time attack dialogue when OnTimeOut is called.
 */
using UnityEngine;

public class TimeOutHandler : MonoBehaviour {
	public void OnTimeOut() {
		GUIMaster.instance.timeAttackDialogue.SetActive(true);
	}
}
