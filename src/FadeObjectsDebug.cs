/*
 * Holds layout settings for debug buttons (height, gap, offset, vertical alignment) and, in Awake,
 * looks up the FadeObjects component on the same GameObject.
 */
using UnityEngine;

[System.Serializable]
public class FadeObjectsDebug : MonoBehaviour
{
    // gui settings
    public int buttonHeight;
    public int buttonGap;
    public Vector2 buttonOffset;
    public VertAlign vertAlign;

    // needed
    private FadeObjects fadeObjects;

    public FadeObjectsDebug()
    {
        buttonHeight = 35;
        buttonGap = 8;
        buttonOffset = new Vector2(0f, 0f);
        vertAlign = VertAlign.Top;
    }

    public void Awake()
    {
        fadeObjects = gameObject.GetComponent<FadeObjects>();
    }
}
