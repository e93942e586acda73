// Stand-in for UnityEngine.Cloud.Analytics (the Unity Analytics SDK): nothing is sent; every call answers Ok.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics {
	public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }

	public static class UnityAnalytics {
		public static AnalyticsResult StartSDK(string appId) { return AnalyticsResult.Ok; }
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
	}
}
