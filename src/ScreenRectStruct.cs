using System;


/// <summary>
/// The part of the screen the bars leave free, in GUI coordinates (y grows downward): top is below
/// the tool bar, bottom is above the control bar.
/// </summary>
[Serializable]
public class ScreenRectStruct {

	public int left;
	public int right;
	public int top;
	public int bottom;
	public int width;
	public int height;

	public ScreenRectStruct () {
	}

	public virtual void Set(int _left, int _top, int _right, int _bottom) {
		left = _left;
		top = _top;
		right = _right;
		bottom = _bottom;
		width = right - left;
		height = bottom - top;
	}

	/// <summary>
	/// The x of an item of the given width centred in the rect.
	/// </summary>
	public virtual int HorzCenter(int itemWidth) {
		return left + (width - itemWidth) / 2;
	}

	/// <summary>
	/// The x that lies offset pixels right of the left edge.
	/// </summary>
	public virtual int Left(int offset) {
		return left + offset;
	}

	/// <summary>
	/// The x that lies offset pixels left of the right edge.
	/// </summary>
	public virtual int Right(int offset) {
		return right - offset;
	}
}
