/*
 * Draws a window with an optional background image and text labels placed at fractional positions
 * over the content area, each label on a tinted box. Content builds three cached GUIStyles lazily
 * and calls UpdateRect each frame to turn every label's position into pixel rectangles. It then
 * draws the boxes and text and reports mouse-downs on a label's text to the event system.
 * SelectLabel marks the labels whose text objects are among the given GameObjects, and Content
 * tints those with selectionColor. Language and skin changes clear the cached styles so that the
 * next Content call rebuilds them.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System;

[System.Serializable]
public class WindowText2DLabelData
{
	public Vector2 position;
	public kText2D text;
	public bool selected;
	[HideInInspector] public Rect rect;
	[HideInInspector] public Rect backgroundRect;

	public virtual void UpdateRect(GUIStyle labelStyle, int maxWidth, int maxHeight, float backgroundSize)
	{
		Vector2 _textSize = labelStyle.CalcSize(new GUIContent(text.GetText()));
		// position is a fraction of the area, so (0.5, 0.25) in a 400 by 200 area gives a centre
		// at (200, 50).
		Vector2 _position = new Vector2(maxWidth * position.x, maxHeight * position.y);

		rect = new Rect(
			_position.x - _textSize.x * 0.5f,
			_position.y - _textSize.y * 0.5f,
			_textSize.x,
			_textSize.y);
		
		// The padding scales with font size: fontSize 16 with backgroundSize 1.25 adds 20 pixels
		// in all, which is 10 on each side.
		float newBackgroundSize = labelStyle.fontSize * backgroundSize;

		backgroundRect = new Rect(
			rect.center.x - (_textSize.x + newBackgroundSize) * 0.5f,
			rect.center.y - (_textSize.y + newBackgroundSize) * 0.5f,
			_textSize.x + newBackgroundSize,
			_textSize.y + newBackgroundSize);

		backgroundRect.x = Mathf.Clamp(backgroundRect.x, 0, maxWidth - backgroundRect.width);
		backgroundRect.y = Mathf.Clamp(backgroundRect.y, 0, maxHeight - backgroundRect.height);

		// The text is recentred on the box, so when clamping moves the box, the text moves with
		// it.
		rect.center = backgroundRect.center;
	}
}

[System.Serializable]
public class WindowText2D : kWindow
{
	public int xmlChildIndex = 0;
	public Texture2D background = null;
	public WindowText2DLabelData[] labels = new WindowText2DLabelData[0];
	public float imageSize = 1;
	public float labelSize = 1.25f;
	public float backgroundSize = 1.25f;
	public float backgroundOpacity = 0.75f;
	public Color selectionColor = Color.red;
	private GUIStyle backgroundStyle = null;
	private GUIStyle labelStyle = null;
	private GUIStyle labelBackgroundStyle = null;

	public override void Awake() { base.Awake(); }

	public override void Start() { LoadTexts(); }

	public override void Update() { base.Update(); }
	
	protected override void Content(Rect rect, bool isRTL, Event @event)
	{
		if (backgroundStyle == null && background)
		{
			backgroundStyle = new GUIStyle();
			backgroundStyle.normal.background = background;
			// The background is scaled by the global skin size and by imageSize.
			backgroundStyle.fixedWidth = background.width * kGlobals.skinSize * imageSize;
			backgroundStyle.fixedHeight = background.height * kGlobals.skinSize * imageSize;
		}
		
		if (labelStyle == null)
		{
			labelStyle = new GUIStyle("label");
			// For example, a font size of 12 with labelSize 1.25 becomes 15.
			labelStyle.fontSize = (int)(labelStyle.fontSize * labelSize);
			labelStyle.alignment = TextAnchor.MiddleCenter;
		}
		
		if (labelBackgroundStyle == null)
		{
			labelBackgroundStyle = new GUIStyle();
			if (labels.Length > 0)
			{
				// The box texture and borders come from the first label's text only and are shared
				// by every label.
				GUITexture backgroundGUITexture = labels[0].text.GetGUIBackgroundComponent();
				labelBackgroundStyle.normal.background = backgroundGUITexture.texture as Texture2D;
				labelBackgroundStyle.border.top = backgroundGUITexture.border.top;
				labelBackgroundStyle.border.bottom = backgroundGUITexture.border.bottom;
				labelBackgroundStyle.border.left = backgroundGUITexture.border.left;
				labelBackgroundStyle.border.right = backgroundGUITexture.border.right;
			}
		}
		
		if (backgroundStyle != null)
		{
			GUI.Box(new Rect(0, 0, backgroundStyle.fixedWidth, backgroundStyle.fixedHeight), string.Empty, backgroundStyle);
			// The window is resized to the scaled background image.
			ResizeToContentSize((int)backgroundStyle.fixedWidth, (int)backgroundStyle.fixedHeight);
		}
		
		foreach (WindowText2DLabelData label in labels)
		{
			label.UpdateRect(labelStyle, (int)rect.width, (int)rect.height, backgroundSize);
			Color tempColor = GUI.color;
			// Only the RGB of the text colour is copied and the style's alpha is kept. The style
			// is shared, so each label overwrites it before drawing.
			labelStyle.normal.textColor = new Color(label.text.textColor.r, labelStyle.normal.textColor.g, labelStyle.normal.textColor.b, labelStyle.normal.textColor.a);
			labelStyle.normal.textColor = new Color(labelStyle.normal.textColor.r, label.text.textColor.g, labelStyle.normal.textColor.b, labelStyle.normal.textColor.a);
			labelStyle.normal.textColor = new Color(labelStyle.normal.textColor.r, labelStyle.normal.textColor.g, label.text.textColor.b, labelStyle.normal.textColor.a);

			if (label.selected)
			{
				// A selected label takes the RGB of selectionColor and keeps the current GUI
				// alpha. Other labels use their background colour at backgroundOpacity times
				// currentAlpha.
				GUI.color = new Color(selectionColor.r, GUI.color.g, GUI.color.b, GUI.color.a);
				GUI.color = new Color(GUI.color.r, selectionColor.g, GUI.color.b, GUI.color.a);
				GUI.color = new Color(GUI.color.r, GUI.color.g, selectionColor.b, GUI.color.a);
			}
			else
			{
				GUI.color = new Color(label.text.backgroundColor.r, GUI.color.g, GUI.color.b, GUI.color.a);
				GUI.color = new Color(GUI.color.r, label.text.backgroundColor.g, GUI.color.b, GUI.color.a);
				GUI.color = new Color(GUI.color.r, GUI.color.g, label.text.backgroundColor.b, GUI.color.a);
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, backgroundOpacity * currentAlpha);
			}
			
			GUI.Box(label.backgroundRect, string.Empty, labelBackgroundStyle);
			// Restoring the colour here means the tint reaches only the box and not the label
			// text.
			GUI.color = tempColor;
			GUI.Label(label.rect, label.text.GetText(), labelStyle);
			// The hit test uses the text rect, not the larger background box.
			if (Event.current.type == EventType.MouseDown && label.rect.Contains(Event.current.mousePosition))
				k.events.DoText2DClick(label.text, TextRegion.Text);
		}
	}

	public override void OnDisable() { base.OnDisable(); }

	public override void OnLanguageChanged(object[] @params)
	{
		backgroundStyle = null;
		labelStyle = null;
		labelBackgroundStyle = null;
		LoadTexts();
	}

	public override void SelectLabel(object[] @params)
	{
		int i;
		
		int j;
		
		GameObject[] objects = new GameObject[0];
		// Keeps the parameters that ToBool treats as true; each is cast with as, so a
		// non-GameObject entry is added as null.
		for (i = 0; i < @params.Length; i++) if (Boo.Lang.Runtime.RuntimeServices.ToBool(@params[i])) objects = (GameObject[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(GameObject), objects, new GameObject[] { @params[i] as GameObject });
		
		int[] indexArr = new int[0];
		for (i = 0; i < labels.Length; i++)
			for (j = 0; j < objects.Length; j++)
				if (labels[i].text && labels[i].text.gameObject == objects[j])
				{
					// The break stops the search at the first match, so each label index is added
					// at most once.
					indexArr = (int[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(int), indexArr, new int[] { i });
					break;
				}

		// Labels missing from indexArr are deselected, so each call replaces the previous
		// selection.
		for (i = 0; i < labels.Length; i++) labels[i].selected = IsIntInArray(i, indexArr);
	}

	public override bool IsIntInArray(int i, int[] array)
	{
		foreach (int j in array)
			if (i == j) return true;
		
		return false;
	}

	public override void OnSkinChanged(object[] @params)
	{
		// Unlike a language change, a skin change does not reload the texts; the styles are
		// rebuilt on the next Content call.
		backgroundStyle = null;
		labelStyle = null;
		labelBackgroundStyle = null;
	}

	protected override void LoadTexts()
	{
		XMLNode _xmlNode = kData.language.dataXML.children[xmlChildIndex];

		// The title stays unchanged when the node lacks a cim attribute.
		if (_xmlNode != null && _xmlNode.HasAttribute("cim"))
		{
			title = _xmlNode.attributes["cim"];
			
			if (k.data.IsRightToLeft()) title = kConverter.TextToRTL(title);
		}
	}

	public override void OnEnable()
	{
		LoadTexts();
	}
}
