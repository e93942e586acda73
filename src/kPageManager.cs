using System;
using UnityEngine;

/// <summary>
/// Keeps the pages (help, info, related, settings) of its object and shows one at a time.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/PageManager")]
public class kPageManager : kAsset {
	private kPage[] pages = new kPage[0];

	public override void Initialize() {
		base.Initialize();
		if (!initialized) {
			pages = GetComponents<kPage>();
			initialized = true;
		}
	}

	public virtual kPage GetPage(string pageId) {
		for (int i = 0; i < pages.Length; i++) if (pages[i].GetId() == pageId) return pages[i];
		return null;
	}

	public virtual bool PageExists(string pageId) {
		return !kUtils.StringEmpty(pageId) && GetPage(pageId) != null;
	}

	/// <summary>
	/// The page that is opening or open, or null.
	/// </summary>
	public virtual kPage GetCurrentPage() {
		for (int i = 0; i < pages.Length; i++) {
			PageState state = pages[i].GetState();
			if (pages[i].enabled && (state == PageState.Opening || state == PageState.Opened)) return pages[i];
		}
		return null;
	}

	/// <summary>
	/// Takes the other open page away at once (its hide is reported before this one's show, so the
	/// dbinit keeps this page) and slides this one in.
	/// </summary>
	public virtual void ShowPage(string pageId) {
		kPage page = GetPage(pageId);
		if (page == null) return;
		for (int i = 0; i < pages.Length; i++) if (pages[i] != page && pages[i].enabled) pages[i].HideImmediate();
		StartCoroutine(page.Show());
	}

	public virtual void HidePage() {
		for (int i = 0; i < pages.Length; i++) pages[i].Hide();
	}
}
