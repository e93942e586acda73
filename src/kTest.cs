/*
 * Adds a component whose Main override does nothing.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Misc/Test")]
public class kTest : kAsset
{
	public override void Main() {}
} // kTest
