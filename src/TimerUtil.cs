/*
 * Named stopwatches kept in one static dictionary: Start stores a start time for an ID, and End
 * logs and returns the seconds elapsed since then and frees the ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TimerUtil {
	[NonSerialized] private static Dictionary<string, float> timers = new Dictionary<string, float>();
	
	public static void Start(string timedID) {
		// Dictionary.Add throws if the ID is already running, so End must free an ID before it is
		// started again.
		timers.Add(timedID, Time.realtimeSinceStartup);
	}
	
	public static void Start(string timedID, float startTime) {
		timers.Add(timedID, startTime);
	}
	
	public static float End(string timedID) {
		float elapsed;
		if (timers.ContainsKey(timedID)) {
			elapsed = Time.realtimeSinceStartup - timers[timedID];
			timers.Remove(timedID);
			Debug.Log("Timer: " + timedID + ": " + elapsed);
			return elapsed;
		} else {
			Debug.Log("Nem létezik timer az adott ID-vel!");
			return 0;
		}
	}
}
