/*
 * Keeps the score, the time left and the mission result, and is reached through SharedController,
 * which returns the first instance to wake. UpdateScore shows the running total with the last
 * item's name, IncreaseTime adds bonusTime, and EndMissions writes a result only on its first
 * call.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {
	public UILabel scoreLabel;
	public UILabel resultLabel;
	public float timeLeft = 120f;
	public float bonusTime = 10f;
	
	[HideInInspector] public bool isUsingControls;
	[HideInInspector] public int totalScore;
	
	private static GameController sharedInstance;
	private bool hasEnded;
	
	void Awake() {
		if (sharedInstance == null) {
			sharedInstance = this;
		}
	}
	
	public static GameController SharedController() {
		return sharedInstance;
	}
	
	public void UpdateScore(int score, string item) {
		totalScore += score;
		scoreLabel.text = totalScore + " " + item;
	}
	
	public void IncreaseTime() {
		timeLeft += bonusTime;
	}
	
	public void EndMissions(bool failed) {
		if (hasEnded) {
			return;
		}
		
		hasEnded = true;
		resultLabel.text = failed ? "Mission failed" : "Mission complete";
	}
}
