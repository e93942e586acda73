/*
 * Provides one integer field and a method that always returns zero.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Misc/Default")]
public class kDefault : kAsset
{
	// Define serialized variables

	public int foo;

	public virtual int Foo(int arg1, int arg2)
	{
		return 0;
	} // Foo

	public override void Main() {}
} // kDefault
