using System;
using UnityEngine;

/// <summary>
/// The alphabet's letter search game: started from the letter menu with the selected letter count,
/// it switches to its camera and shows the window.
/// </summary>
[Serializable]
public class LogicBetuKeresoAlphabet : Logic {
	public Camera gameCamera;
	public WindowQuiz windowQuiz;

	/// <summary>
	/// _selectedIndex: the index of the last menu letter taken; the game itself does not need it.
	/// </summary>
	public virtual void BetuKeresoStartGame(int _selectedIndex) {
		if (gameCamera) StartCoroutine(DoSwitchCamera(gameCamera.gameObject.name, 0f));
		if (windowQuiz) windowQuiz.Show();
	}
}
