using System;
using UnityEngine;

/// <summary>
/// The icons of the control bar: VR (shown on gyroscope devices, its state follows anaglyph), add
/// task and give task (shown by kControl when exercises and board games are available).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/ControlIcons")]
public class kControlIcons : kAsset {
	[NonSerialized]
	public static ControlIconStruct[] icons = new ControlIconStruct[0];

	public override void Initialize() {
		base.Initialize();
		if (!initialized) {
			icons = new ControlIconStruct[] {
				new ControlIconStruct(ControlIconStyle.VR, SystemInfo.supportsGyroscope),
				new ControlIconStruct(ControlIconStyle.AddTask, false),
				new ControlIconStruct(ControlIconStyle.GiveTask, false)
			};
			initialized = true;
		}
	}

	public virtual ControlIconStruct GetIcon(string id) {
		for (int i = 0; i < icons.Length; i++) if (kUtils.StringsEqual(id, icons[i].id, true)) return icons[i];
		return null;
	}

	public virtual void UpdateRects() {
		for (int i = 0; i < icons.Length; i++) icons[i].ResetRect();
	}

	public virtual void UpdateIcons() {
		for (int i = 0; i < icons.Length; i++) icons[i].LoadIcons();
	}

	public virtual void OnSetAnaglyph(object[] @params) {
		ControlIconStruct icon = GetIcon(ControlIconStyle.VR.ToString());
		if (icon != null) icon.SetState(Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(@params[0]));
	}
}
