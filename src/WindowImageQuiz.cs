/*
 * Holds the settings for an image quiz window as public serializable fields on a MonoBehaviour.
 * They cover placement and size, alignment with offsets, close-button and drag options, a shadow,
 * four answer textures with labels and label heights, and backgrounds for the right, wrong, focus
 * and normal states. Its only method is an empty virtual Main.
 */
using UnityEngine;

[System.Serializable]
public class WindowImageQuiz : MonoBehaviour
{
	public int ID = 0;
	public int left = 10;
	public int top = 10;
    public int width = 300;
	public int height = 505;
	public int questionHeight = 60;
	public int subjectHeight = 60;
	public HorzAlign horzAlign = HorzAlign.Left;
	public VertAlign vertAlign = VertAlign.Top;
	public int horzOffset = 10;
	public int vertOffset = 10;
	public bool closeButtonVisible = true;
	public Texture2D closeButtonTexture;
	public bool draggable = true;
	public Texture2D separatorTexture;
	public int XMLChildNum = 0;
	public int heightOffset = 50;
	public Texture2D shadow = null;
	public float shadowWidthOffset = 14;
	public float shadowHeightOffset = 14;
	/// <summary>
	/// The textures, textureLabels and textureLabelHeights arrays each start with four entries, so
	/// one index fits all three by default.
	/// </summary>
	public Texture2D[] textures = new Texture2D[4];
	public string[] textureLabels = new string[4];
	public float textureGap = 33;
	public float gapRatio = 0.7f;
	public float[] textureLabelHeights = {55, 55, 55, 55};
	public string question = string.Empty;
	public string subject = string.Empty;
	public Texture2D rightBackground;
	public Texture2D wrongBackground;
	public Texture2D focusBackground;
	public Texture2D normalBackground;
	public int textureBorderSize = 4;
	/// <summary>
	/// Starts at -1, which is outside the 0 to 3 range of the four-element textures array, so no
	/// answer entry matches it at first.
	/// </summary>
	public int selectedAnswer = -1;
	
	public virtual void Main() { }
}
