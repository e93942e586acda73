using System;
using UnityEngine;

/// <summary>
/// A hint on screen: its display and raw text, where it points, its width limit and how long it
/// stays (0 or less: until hidden).
/// </summary>
[Serializable]
public class HintStruct {
	public string text = string.Empty;
	public string rawText = string.Empty;
	public Vector2 position = Vector2.zero;
	public float maxWidth = 350f;
	public float uptime;
	public UnityEngine.Object owner;
}
