using UnityEngine;
using System;

/// <summary>
/// The current performance level. A change raises OnPerformanceLevelChanged, on which the cameras
/// scale their shadow distance.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Performance")]
public class kPerformance : MonoBehaviour {

	public PerformanceLevel level = PerformanceLevel.High;

	private PerformanceLevel lastLevel = PerformanceLevel.High;

	public virtual void Awake() {
		lastLevel = level;
	}

	public virtual void Update() {
		if (level != lastLevel) {
			lastLevel = level;
			if (k.events) k.events.DoPerformanceLevelChanged(level);
		}
	}
}
