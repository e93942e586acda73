using UnityEngine;
using System;

/// <summary>
/// A category tile of the 3D menu wall.
/// </summary>
[Serializable]
public class Menu3DCategory : MonoBehaviour {
}
