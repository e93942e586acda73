using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text game: the texts are concealed and the game window asks for them one by one in random
/// order; a click on the asked text reveals it and asks the next, a click on another counts as a
/// miss. The game ends when every text has been found.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/TextGame")]
public class kTextGame : kAsset {
	[HideInInspector]
	public bool isPlaying;
	[HideInInspector]
	public int found;
	[HideInInspector]
	public int missed;

	private List<kText2D> queue = new List<kText2D>();
	private int index;

	/// <summary>
	/// At least two movable texts with text must be on.
	/// </summary>
	public virtual bool CanPlay() {
		return GetPlayableTexts().Count >= 2;
	}

	protected virtual List<kText2D> GetPlayableTexts() {
		List<kText2D> list = new List<kText2D>();
		if (!k.textManager) return list;
		foreach (kText2D text2D in k.textManager.text2Ds) if (text2D && !text2D.@fixed && text2D.GetStoredVisible() && !kUtils.StringEmpty(text2D.GetRawText())) list.Add(text2D);
		return list;
	}

	public virtual void Play() {
		queue = GetPlayableTexts();
		for (int i = queue.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			kText2D swap = queue[i];
			queue[i] = queue[j];
			queue[j] = swap;
		}
		foreach (kText2D text2D in queue) text2D.Conceal(true);
		index = 0;
		found = 0;
		missed = 0;
		isPlaying = queue.Count > 0;
		if (isPlaying) {
			k.textGameWindow.UpdateTexts();
			k.textGameWindow.Show();
		}
	}

	/// <summary>
	/// Asks the next text; past the last one the game ends and the window shows the result.
	/// </summary>
	public virtual void PlayNext() {
		if (!isPlaying) return;
		index++;
		if (index >= queue.Count) Stop(true);
		else k.textGameWindow.UpdateTexts();
	}

	/// <summary>
	/// Ends the game and reveals the texts; the window stays open with the result when asked.
	/// </summary>
	public virtual void Stop(bool showResult) {
		isPlaying = false;
		foreach (kText2D text2D in queue) if (text2D) text2D.Conceal(false);
		k.textGameWindow.UpdateTexts();
		if (!showResult) k.textGameWindow.Hide();
	}

	public virtual kText2D GetCurrentText() {
		return (isPlaying && index < queue.Count) ? queue[index] : null;
	}

	public virtual int GetCount() {
		return queue.Count;
	}

	public virtual void OnText2DClick(object[] @params) {
		kText2D text2D = @params[0] as kText2D;
		if (!isPlaying || !text2D || !queue.Contains(text2D)) return;
		if (text2D == GetCurrentText()) {
			found++;
			text2D.Conceal(false);
			PlayNext();
		} else {
			missed++;
			k.textGameWindow.UpdateTexts();
		}
	}
}
