/*
 * Serializable data-only holder for click settings (a delay and a distance), button flags, and
 * last-frame state that is hidden in the Inspector.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class ClickHandlerClass 
{
	public bool onMouseBlink = false;
	
	public float delay = 0.3f;
	public float distance = 10.0f;
	
	public bool buttonDown = false;
	public bool clicked = false;
	
	[HideInInspector()]
	public Vector2 lastMousePosition = Vector2.zero;
	[HideInInspector()]
	public bool lastButtonDown = false;
}
