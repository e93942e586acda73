using UnityEngine;
using System;

/// <summary>
/// Click-to-walk arrow of the old assets; replaced by kFpsClickArrow. kService warns when a scene still has one.
/// </summary>
[Serializable]
public class ClickWalkArrow : MonoBehaviour {
}
