/*
 * Holds serializable layout, alignment, close-button, drag, image-border and XML child settings
 * for a MonoBehaviour window, with an empty virtual Main and no other behaviour.
 */
using UnityEngine;

[System.Serializable]
public class WindowWhereIs : MonoBehaviour
{
	public int ID = 0;
	public int left = 10;
	public int top = 10;
	public int width = 200;
	public int height = 200;
	public HorzAlign horzAlign = HorzAlign.Left;
	public VertAlign vertAlign = VertAlign.Top;
	public int horzOffset = 10;
	public int vertOffset = 10;
	public bool closeButtonVisible = true;
	public Texture2D closeButtonTexture;
	public bool draggable = true;
	public int xmlChildNum = 0;
	public Texture2D imageBorder;
	
	public virtual void Main() { }
}
