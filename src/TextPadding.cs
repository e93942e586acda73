using System;

/// <summary>
/// Padding of a label's background in pixels.
/// </summary>
[Serializable]
public class TextPadding {
	public int left;
	public int right;
	public int top;
	public int bottom;

	public TextPadding(int _left, int _right, int _top, int _bottom) {
		left = _left;
		right = _right;
		top = _top;
		bottom = _bottom;
	}
}
