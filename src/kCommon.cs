/*
 * Serializable plain data holders for a size, a click point and per-side rectangle offsets, plus
 * an empty component with a Main hook; the holders carry no behaviour beyond setting their fields.
 */
using UnityEngine;
using System;


[Serializable]
public class SizeStruct {

	public float width;
	public float height;

	public SizeStruct (float _width, float _height) {
		this.width = _width;
		this.height = _height;
	}

	/// <summary>
	/// Chains to the two-value constructor, so both dimensions start at zero.
	/// </summary>
	public SizeStruct () : this(0, 0) {
	}
}

[Serializable]
public class ClickPosition {

	public float x;
	public float y;

	public ClickPosition (float _x, float _y) {
		this.x = _x;
		this.y = _y;
	}

	public ClickPosition (Vector2 position) {
		this.x = position.x;
		this.y = position.y;
	}

	public ClickPosition () : this(0, 0) {
	}
}

[Serializable]
public class RectSideOffset {

	[HideInInspector]
	public int horizontal;
	[HideInInspector]
	public int vertical;
	public int left;
	public int right;
	public int top;
	public int bottom;

	public RectSideOffset (int _left, int _right, int _top, int _bottom) {
		this.left = _left;
		this.right = _right;
		this.top = _top;
		this.bottom = _bottom;
		// The sums are computed once here, e.g. (2, 3, 4, 5) gives horizontal 5 and vertical 9;
		// later edits to a side do not refresh them.
		this.horizontal = this.left + this.right;
		this.vertical = this.top + this.bottom;
	}

	public RectSideOffset () : this(0, 0, 0, 0) {
	}
}

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/Common")]
public class kCommon : MonoBehaviour {

	
	public kCommon () {
	}
	
	/// <summary>
	/// Put your code here (will be executed every frame if the component is enabled).
	/// </summary>
	public virtual void Main() {
	}
}
