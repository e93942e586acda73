/*
 * Stretches the attached GUITexture's pixel inset to the screen size, reapplying it only when the
 * resolution changes.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class ResizeTextureToScreen : MonoBehaviour 
{
	public float lastWidth = 0.0f;
	public float lastHeight = 0.0f;
	
	public virtual void Update () 
	{
		if( lastWidth != Screen.width || lastHeight != Screen.height )
		{
			lastWidth = Screen.width;
			lastHeight = Screen.height;
			
			if( guiTexture )
			{
				// pixelInset is a Rect value, so it is copied, edited and assigned back.
				var widthInset = guiTexture.pixelInset;
				widthInset.width = Screen.width;
				guiTexture.pixelInset = widthInset;
				
				var heightInset = guiTexture.pixelInset;
				heightInset.height = Screen.height;
				guiTexture.pixelInset = heightInset;
			}
		}
	}
}
