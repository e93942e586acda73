using UnityEngine;
using System;

/// <summary>
/// Sits on a GUITexture button: the engine's click on the element goes to the receiver as
/// OnGuiTextureEvent [GuiTextureEvent.OnMouseUpAsButton, this button's object, its GUITexture].
/// </summary>
[Serializable]
public class GuiTextureEventSender : MonoBehaviour {
	public GameObject receiver;

	public virtual void OnMouseUpAsButton() {
		receiver.SendMessage("OnGuiTextureEvent", new object[] { GuiTextureEvent.OnMouseUpAsButton, gameObject, guiTexture });
	}
}
