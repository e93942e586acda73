/*
 * Serializable content blocks share one base whose GetText returns an empty string; heading, text
 * and caption blocks override it to return their text, while image blocks keep that empty default.
 */
using UnityEngine;

/**
 *	
 *	kHTML
 *	HTML content block types.
 *	
 */

[System.Serializable]
public class HTMLBlock
{
	public virtual string GetText()
	{
		return string.Empty;
	}
}
[System.Serializable]
public class HTMLHeading : HTMLBlock
{
	public string text;
	public int level;

	public HTMLHeading()
	{
		text = string.Empty;
	}

	public override string GetText()
	{
		return text;
	}
}
[System.Serializable]
public class HTMLText : HTMLBlock
{
	public string text;
	public HTMLTextType type;

	public HTMLText()
	{
		text = string.Empty;
		type = HTMLTextType.Paragraph;
	}

	public override string GetText()
	{
		return text;
	}
}
[System.Serializable]
public class HTMLImage : HTMLBlock
{
	public Texture2D image;
	public string src;
	public int width;
	public int height;

	/// <summary>
	/// Only src is set here; image stays null and width and height stay 0 until something fills
	/// them.
	/// </summary>
	public HTMLImage()
	{
		src = string.Empty;
	}
}
[System.Serializable]
public class HTMLImageCaption : HTMLBlock
{
	public string text;

	public HTMLImageCaption()
	{
		text = string.Empty;
	}

	public override string GetText()
	{
		return text;
	}
}
