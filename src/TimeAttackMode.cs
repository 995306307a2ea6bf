/*
 * Runs the time attack countdown: each frame subtracts the elapsed time from the shared
 * timeAttackSpan and writes it to the GUI timer label as hh:mm:ss. Awake sets the static instances
 * of the camera controller, game master and GUI master. Only after that does it remove itself
 * outside time attack mode. The counters are stored encoded by VariableHider and read back through
 * the properties.
 */
using UnityEngine;
using System;

public class TimeAttackMode : MonoBehaviour
{
	private static int hours = 1;
	private static int minutes;
	private static int seconds = 1;
	private static int totalMoves;
	
	public static bool isTimeAttackMode;
	
	/// <summary>
	/// Setting 1 stores 75, and reading 75 returns 1.
	/// </summary>
	public static int Hours {
		get{ return VariableHider.GetVariable(hours); }
		set{ hours = VariableHider.SetVariable(value); }
	}
	public static int Minutes {
		get{ return VariableHider.GetVariable(minutes); }
		set{ minutes = VariableHider.SetVariable(value); }
	}
	public static int Seconds {
		get{ return VariableHider.GetVariable(seconds); }
		set{ seconds = VariableHider.SetVariable(value); }
	}
	public static int TotalMoves {
		get{ return VariableHider.GetVariable(totalMoves); }
		set{ totalMoves = VariableHider.SetVariable(value); }
	}
	
	public static TimeSpan timeAttackSpan;
	
	internal bool runAttackTimer;
	
	private void Awake () {
		CameraController.instance = Camera.main.GetComponent<CameraController>();
		GameMaster.instance = GameObject.Find("GameMaster").GetComponent<GameMaster>();
		GUIMaster.instance = GameObject.Find("GUIMaster").GetComponent<GUIMaster>();
		if(!isTimeAttackMode) {
			Destroy(this);
		}
	}
	
	private void Start () {
		hours = VariableHider.SetVariable(1);
		minutes = VariableHider.SetVariable(0);
		seconds = VariableHider.SetVariable(1);
		totalMoves = VariableHider.SetVariable(0);
		// Play starts at once in time attack, so the clock runs from the first frame.
		runAttackTimer = true;
	}
	
	public static void HardReset() {
		hours = VariableHider.SetVariable(1);
		minutes = VariableHider.SetVariable(0);
		seconds = VariableHider.SetVariable(1);
		totalMoves = VariableHider.SetVariable(0);
		// Built from the decoded values, so a reset clock reads 01:00:01.
		timeAttackSpan = new TimeSpan(Hours, Minutes, Seconds);
	}
	
	private void Update () {
		// Pausing stops the clock only outside time attack mode.
		if(!runAttackTimer || (GameMaster.instance.isGamePaused && !isTimeAttackMode)) {
			return;
		}
		
		// IF TIME IS OUT //
		if(timeAttackSpan.TotalSeconds <= 0) { 
			HardReset();
			GUIMaster.instance.timeOut.SetActive(true);
			GameMaster.instance.isGamePaused = true;
			GUIMaster.instance.isHomePressed = true;
			GUIMaster.instance.ShowGUI(false);
		}
		
		// REMOVES A SECOND AND UPDATES CLOCK //
		timeAttackSpan = timeAttackSpan.Subtract(TimeSpan.FromSeconds(Time.deltaTime));
		GUIMaster.instance.timerLabel.text = String.Format("{0:00}:{1:00}:{2:00}", timeAttackSpan.Hours, timeAttackSpan.Minutes, timeAttackSpan.Seconds); 
	}
}
