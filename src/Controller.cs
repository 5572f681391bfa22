/*
 * Keeps the first Controller to wake as a shared instance, and looks up the current mission's
 * hidden-goal count by mission number.
 */
using UnityEngine;
using System.Collections;

public class Controller : MonoBehaviour {
	public bool isMissions;
	public int missionNumber;
	public int envNumber;
	// Hidden goals to find in each mission, by mission number.
	public int[] missionCounts = { 0, 3, 2, 2, 5, 3, 2 };
	
	private static Controller sharedInstance;
	
	void Awake() {
		if (sharedInstance == null) {
			sharedInstance = this;
		}
	}
	
	public static Controller SharedController() {
		return sharedInstance;
	}
	
	public int GetMissionCount() {
		// missionNumber must lie from 0 to 6; for example, mission 4 gives 5.
		return missionCounts[missionNumber];
	}
}
