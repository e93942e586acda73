/*
 * Runs a word-building drag-and-drop quiz with letter cubes. StartGame shuffles the allowed words
 * and picks five consecutive ones, at least three of them with pictures, then builds the first
 * word through a fixed chain: GetCurrentQuestionCubes, CreateGamePool,
 * CreateRandomCubesToGamePool, InstantiateGamePoolElementsToGameReferences, CreateTray,
 * SetCubesOriginalPositionToBounds, DestroyMeshObjectColliders, SetCameraPosition and
 * SetBoundAnimation, each calling the next. StartNextWordGame clears the previous cubes and trays
 * and runs the same chain for the next word. questionIndex is shared by every step: the chain
 * reads the word at questionIndex, and questionIndex is raised only afterwards. Arrays grow one
 * element at a time through RuntimeServices.AddArrays.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class LogicDragAndDropAlphabet : Logic {
	
	public DragAndDropGameType gameType = DragAndDropGameType.None;
	
	public Camera menuGameCamera;
	public Camera puzzleFeladatGameCamera;
	public Camera kezdoBetukGameCamera;
	
	public GameDataManagerAlphabet gameDataManager;
	public GameDataAlphabet gameData;
	public WindowQuizAlphabet windowQuizAlphabet;

	public DragAndDropHierarchy dragAndDropHierarchy;
	public LogicControlDragAndDropAlphabet logicControlDragAndDrop;
	public LogicBetuKeresoAlphabet logicBetuKeresoAlphabet;
	
	public WindowQuizAlphabet windowQuiz = null;
	
	public GameObject gamePool;
	public GameObject gameReferences;
	public GameObject trayContainer;
	public GameObject tray;
	public GameObject cubePrototype;
	
	public Animation boundsAnimation;
	public kCameraOrbit camera1;
	
	/// <summary>
	/// The word-list arrays are rebuilt from empty by each GetQuestions call; each word array runs
	/// in parallel with its index array of the same name.
	/// </summary>
	public GameDataAlphabetWordClass[] availableWords = new GameDataAlphabetWordClass[0];
	public int[] availableWordIndexes = new int[0];
	
	public GameDataAlphabetWordClass[] randomWords = new GameDataAlphabetWordClass[0];
	public int[] randomWordIndexes = new int[0];
	
	public GameDataAlphabetWordClass[] randomQuestionWords = new GameDataAlphabetWordClass[0];
	public int[] randomQuestionWordIndexes = new int[0];

	/// <summary>
	/// Number of questions per game; in test mode StartGame replaces it with the number of allowed
	/// words.
	/// </summary>
	public int maxQuestion = 5;
	public int questionIndex = 0;
	
	/// <summary>
	/// Upper limit on the cubes in the pool: the word's own letters plus random distractor letters
	/// until this count is reached.
	/// </summary>
	public int allGamePoolCharacters = 18;
	
	/// <summary>
	/// Letter prefabs of the current word, in spelling order; a letter that occurs twice appears
	/// twice here.
	/// </summary>
	public GameObject[] thisCubePoolObjects = new GameObject[0];
	/// <summary>
	/// Instances placed under gamePool: the word's letters first, then the distractors.
	/// </summary>
	public GameObject[] currentQuestionCubes = new GameObject[0];

	/// <summary>
	/// One tray slot per letter of the current word, in the same order as thisCubePoolObjects.
	/// </summary>
	public GameObject[] trayContainerElements = new GameObject[0];
	

	public bool testMode = false;
	
	public int minWordLength = 100, maxWordLength;
	
	public int currentWordGoodCharNumber = 0;

	public int selectedCubeIndex = 0;
	
	public override void Start () {
	
	}
	
	public override void Update () {

	}
	
	/// <summary>
	/// With game data index 0, only the menu camera is shown. Otherwise the game starts only while
	/// the "Feladat" button is pressed; if no such button is on, nothing is entered.
	/// </summary>
	public override void DoEnterLogic (bool needReset) {
		windowQuizAlphabet.Hide();
		
		if (gameDataManager.gameDataIndex == 0) {
			
			StartCoroutine (DoSwitchCamera(menuGameCamera.gameObject.name, 0f));
			base.DoEnterLogic(true);
			
		} else {
			
			for (int i=0; i<kControlButtons.buttons.Length; i++) {
				if ((kControlButtons.buttons[i].id == "Feladat") && kControlButtons.buttons[i].state) {
					
					base.DoEnterLogic(true);
					
					// Uses the entry of restrictionList at position order.Length - 1 as the active
					// restriction.
					gameDataManager.GetCurrentGameData().restriction = gameDataManager.GetCurrentGameData().restrictionList[gameDataManager.GetCurrentGameData().order.Length-1];
					
					StartGame();
					
					break;
				}
			}
			
		}
	}
	
	public override void DoExitLogic (bool needReset) {
		
		windowQuizAlphabet.Hide();
		
		base.DoExitLogic(needReset);
	}
	
	public virtual void DebugLogicWindow() {
		DebugLogicWindow(true);
	}
	
	/// <summary>
	/// true resets the data and scores, shows the quiz window with its buttons disabled and loads
	/// questions; false only hides the window and enables its buttons again.
	/// </summary>
	public virtual void DebugLogicWindow(bool debug) {
		if (windowQuiz) {
			if (debug) {
				DoBreakLogic();
				ResetData();
				logicControl.ResetScores();
				windowQuiz.Show();
				windowQuiz.SetButtonsEnabled(false);
				DoGetQuestions();
				// The maximum comes from the number of child nodes rather than from maxQuestion.
				logicControl.scores.maxQuestion = allNodes.children.Length;
			} else {
	            windowQuiz.Hide();
				windowQuiz.SetButtonsEnabled(true);
			}
		}
	}
	
	/// <summary>
	/// minWordLength starts at 100 so the first shorter word replaces it. Every word is checked
	/// against both the maximum and the minimum.
	/// </summary>
	public virtual void GetMinMaxWordLength() {
		for (int wordIndex = 0; wordIndex < gameData.words.Length; wordIndex++) {
			if (gameData.words[wordIndex].letterObjects.Length > maxWordLength)
				maxWordLength = gameData.words[wordIndex].letterObjects.Length;
			if (gameData.words[wordIndex].letterObjects.Length < minWordLength)
				minWordLength = gameData.words[wordIndex].letterObjects.Length;
		}
	}
	
	/// <summary>
	/// When this logic is inactive, the letter-search logic is started instead, and only if it is
	/// active and game data index 0 is selected.
	/// </summary>
	public virtual void StartGame() {
		if (IsActive()) {
			
			gameData = gameDataManager.GetCurrentGameData();
			
			if (testMode)
				maxQuestion = gameData.restriction.words.Length;
			
			questionIndex = 0;
			currentWordGoodCharNumber = 0;
			
			// Shows question 1 of maxQuestion with a score of 0, before any question is built.
			windowQuizAlphabet.SetScores(questionIndex + 1, 0, questionIndex, maxQuestion);
			windowQuizAlphabet.SetButtonState(QuizButtonState.None);
			
			GetMinMaxWordLength();
			
			DestroyElements();
			
			// GetQuestions runs the whole build chain for the word at questionIndex 0.
			GetQuestions();
			
			StartCoroutine(DoSwitchCamera(puzzleFeladatGameCamera.gameObject.name, 0f));
			
			logicControlDragAndDrop.DoEnterLogic(false);
			SetImageName();
			// Raised after the first word is built, so questionIndex counts the words shown so far
			// and points to the next word.
			questionIndex++;
			windowQuizAlphabet.Show();
			
		} else if (logicBetuKeresoAlphabet.IsActive() && (gameDataManager.gameDataIndex == 0)) {
			
			selectedCubeIndex = gameDataManager.GetCurrentGameData().selectedIndex;
			logicBetuKeresoAlphabet.BetuKeresoStartGame(selectedCubeIndex);
			
		}
	}
	
	/// <summary>
	/// Waits 1.5 seconds, then builds the word at questionIndex if both the question limit and the
	/// chosen word list allow it. Once either runs out, it switches the quiz buttons to the
	/// evaluate state.
	/// </summary>
	public virtual IEnumerator StartNextWordGame() {
		yield return new WaitForSeconds(1.5f);
		
		if ((questionIndex < maxQuestion) && (questionIndex < randomQuestionWords.Length)) {
			
			currentWordGoodCharNumber = 0;
			
			DestroyElements();
			
			GetCurrentQuestionCubes();
			
			logicControlDragAndDrop.DoEnterLogic(false);
			SetImageName();
			// Sent before the increment, so the display shows questionIndex + 1 as the current
			// question number.
			windowQuizAlphabet.SetScores(questionIndex + 1, 0, questionIndex, maxQuestion);
			
			questionIndex++;
		} else {
			windowQuizAlphabet.SetButtonState(QuizButtonState.Evaluate);
			windowQuizAlphabet.UpdateTexts();
		}
	}
	
	public virtual void DestroyElements() {
		DestroyGamePoolElements();
		DestroyTrayContainerElements();
	}
	
	/// <summary>
	/// Must run before questionIndex is raised, since it reads the word at the current index.
	/// </summary>
	public virtual void SetImageName() {
		string wordName = randomQuestionWords[questionIndex].name;
		windowQuizAlphabet.GetAllExternalAudio();
		windowQuizAlphabet.LoadCurrentQuestionImage(wordName);
	}
	
	/// <summary>
	/// Shuffles in place and returns the same array: Length times, it swaps two distinct random
	/// positions. Arrays of length 0 or 1 come back unchanged, which also keeps the while loop from
	/// running forever when both ranges can only give 0.
	/// </summary>
	public virtual int[] Randomize(int[] array) {
		
		if (array.Length > 1) {
			for (int i = 0; i < array.Length; i++) {
				
				int rand1 = UnityEngine.Random.Range(0, array.Length);
				int rand2 = UnityEngine.Random.Range(0, array.Length);
				
				while (rand1 == rand2)
					rand2 = UnityEngine.Random.Range(0, array.Length);
		
				int temp = array[rand1];
				
				array[rand1] = array[rand2];
				array[rand2] = temp;
				
			}
			
		}
		
		return array;
		
	}
	
	public virtual void DestroyGamePoolElements() {
		
		for (int cubeIndex = 0; cubeIndex < currentQuestionCubes.Length; cubeIndex++)
			Destroy(currentQuestionCubes[cubeIndex]);

		currentQuestionCubes = new GameObject[0];
		
	}
	
	public virtual void DestroyTrayContainerElements() {
		
		for (int cubeIndex = 0; cubeIndex < trayContainerElements.Length; cubeIndex++)
			Destroy(trayContainerElements[cubeIndex]);

		trayContainerElements = new GameObject[0];
		
	}
	
	/// <summary>
	/// Copies the restriction's word indexes, shuffles them unless test mode is on, and looks each
	/// index up in gameData.words to fill randomWords. It then hands over to
	/// GetRandomQuestionsWithEnoughImages.
	/// </summary>
	public virtual void GetQuestions() {
		
		availableWords = new GameDataAlphabetWordClass[0];
		availableWordIndexes = new int[0];
		
		randomWordIndexes = new int[0];
		randomWords = new GameDataAlphabetWordClass[0];
		
		randomQuestionWordIndexes = new int[0];
		randomQuestionWords = new GameDataAlphabetWordClass[0];
		
		for (int i = 0; i < gameData.restriction.words.Length; i++)
			availableWords = (GameDataAlphabetWordClass[])RuntimeServices.AddArrays(typeof(GameDataAlphabetWordClass), availableWords, new GameDataAlphabetWordClass[] {gameData.restriction.words[i]});
		
		for (int i = 0; i < gameData.restriction.wordIndexes.Length; i++)
			availableWordIndexes = (int[])RuntimeServices.AddArrays(typeof(int), availableWordIndexes, new int[] {gameData.restriction.wordIndexes[i]});
	
		for (int i = 0; i < availableWordIndexes.Length; i++)
			randomWordIndexes = (int[])RuntimeServices.AddArrays(typeof(int), randomWordIndexes, new int[] {availableWordIndexes[i]});
		
		if (!testMode)
			randomWordIndexes = Randomize(randomWordIndexes);
		
		for (int i = 0; i < randomWordIndexes.Length; i++)
			randomWords = (GameDataAlphabetWordClass[])RuntimeServices.AddArrays(typeof(GameDataAlphabetWordClass), randomWords, new GameDataAlphabetWordClass[] {gameData.words[randomWordIndexes[i]]});
		
		GetRandomQuestionsWithEnoughImages();
	}
	
	/// <summary>
	/// In test mode every word is asked in its given order. Otherwise a window of five consecutive
	/// shuffled words is slid from the start, and the first window holding at least three words
	/// whose image flag is 1 becomes the question list.
	/// </summary>
	public virtual void GetRandomQuestionsWithEnoughImages() {
		int i = 0, j = 0;
		int wordImageCounter = 0, imageWordCounter = 0;
		
		if (testMode) {
			for (; j < randomWordIndexes.Length; j++) {
				randomQuestionWordIndexes = (int[])RuntimeServices.AddArrays(typeof(int), randomQuestionWordIndexes, new int[] {randomWordIndexes[j]});
				randomQuestionWords = (GameDataAlphabetWordClass[])RuntimeServices.AddArrays(typeof(GameDataAlphabetWordClass), randomQuestionWords, new GameDataAlphabetWordClass[] {randomWords[j]});
			}
			
			GetCurrentQuestionCubes();
		} else {
			// With 7 words, the windows start at 0, 1 and 2; a list of 4 words has no window, so
			// the loop never runs.
			for (; i + 5 <= randomWordIndexes.Length; i++) {
				for (j = i; j < (i + 5); j++) {
					for (int k = 0; k < gameData.imageFlags.Length; k++) {
						// Matching k to the word index is the same as reading imageFlags at that
						// index. The count stops once it passes 2.
						if ((randomWordIndexes[j] == k) && (gameData.imageFlags[k] == 1)) {
							wordImageCounter++;
							if (wordImageCounter > 2)
								break;
						}
					}
					if (wordImageCounter > 2)
						break;
				}
				
				if (wordImageCounter > 2) {
					
					for (j = i; j < (i + 5); j++) {
						randomQuestionWordIndexes = (int[])RuntimeServices.AddArrays(typeof(int), randomQuestionWordIndexes, new int[] {randomWordIndexes[j]});
						randomQuestionWords = (GameDataAlphabetWordClass[])RuntimeServices.AddArrays(typeof(GameDataAlphabetWordClass), randomQuestionWords, new GameDataAlphabetWordClass[] {randomWords[j]});
					}
					
					break;
				} else {
					// The count is cleared only for a failed window, so a window that qualifies
					// keeps its count for the check below.
					wordImageCounter = 0;
				}
			}
			
			// When no window qualifies, GetQuestions rebuilds and reshuffles the whole list and
			// this method runs again, repeating until a qualifying window turns up. A list of fewer
			// than five words, or of fewer than three with pictures, has no such window, so its
			// words are asked as they are.
			for (j = 0; j < randomWordIndexes.Length; j++)
				if (gameData.imageFlags[randomWordIndexes[j]] == 1)
					imageWordCounter++;
			
			if (wordImageCounter > 2)
				GetCurrentQuestionCubes();
			else if ((randomWordIndexes.Length >= 5) && (imageWordCounter > 2))
				GetQuestions();
			else {
				randomQuestionWordIndexes = randomWordIndexes;
				randomQuestionWords = randomWords;
				GetCurrentQuestionCubes();
			}
		}
	}
	
	/// <summary>
	/// Takes the letter prefabs of the word at questionIndex and starts the build chain from them.
	/// </summary>
	public virtual void GetCurrentQuestionCubes() {
		
		thisCubePoolObjects = new GameObject[randomQuestionWords[questionIndex].letterObjects.Length];
		
		for (int cubeIndex = 0; cubeIndex < randomQuestionWords[questionIndex].letterObjects.Length; cubeIndex++) {
			
			GameObject cube = randomQuestionWords[questionIndex].letterObjects[cubeIndex];
			thisCubePoolObjects[cubeIndex] = cube;
			
		}
		
		CreateGamePool();
	}
	
	/// <summary>
	/// A cube copied from the word's letters is named with its position in front of the prefab
	/// name, so prefab "X" at position 0 becomes "0X". Distractors keep the plain prefab name.
	/// </summary>
	public virtual void CreateGamePool() {
		
	    for (int cubeIndex = 0; cubeIndex < thisCubePoolObjects.Length; cubeIndex++) {
			
			GameObject gameCube = (GameObject) Instantiate(thisCubePoolObjects[cubeIndex]);
			
			gameCube.transform.parent = gamePool.transform;
		    gameCube.transform.localScale = cubePrototype.transform.localScale;
			gameCube.name = cubeIndex + thisCubePoolObjects[cubeIndex].name;
			
			currentQuestionCubes = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), currentQuestionCubes, new GameObject[] {gameCube});
			
		}

		CreateRandomCubesToGamePool();
		
	}
	
	/// <summary>
	/// Goes through all alphabet letters in shuffled order and skips any letter whose object is one
	/// of the word's prefabs (compared by reference). It adds the rest until the pool holds
	/// allGamePoolCharacters cubes, for example 13 distractors for a 5-letter word with the limit
	/// at 18.
	/// </summary>
	public virtual void CreateRandomCubesToGamePool() {
		
		/* Random cubes */
		int cubeIndex;
		bool bCubeIndexIsInPool;
		int[] randomIndex = new int[0];
		
		for (cubeIndex = 0; cubeIndex < gameData.letters.Length; cubeIndex++)
			randomIndex = (int[])RuntimeServices.AddArrays(typeof(int), randomIndex, new int[] {cubeIndex});
		
		randomIndex = Randomize(randomIndex);

		for (cubeIndex = 0; (cubeIndex < gameData.letters.Length) && (currentQuestionCubes.Length < allGamePoolCharacters); cubeIndex++) {
			
			bCubeIndexIsInPool = false;
			for (int i = 0; i < thisCubePoolObjects.Length; i++)
				if (gameData.letters[randomIndex[cubeIndex]].@object == thisCubePoolObjects[i])
					bCubeIndexIsInPool = true;
			
			if (!bCubeIndexIsInPool) {
				GameObject gameCube = (GameObject) Instantiate(gameData.letters[randomIndex[cubeIndex]].@object);
				
				gameCube.transform.parent = gamePool.transform;
			    gameCube.transform.localScale = cubePrototype.transform.localScale;
				gameCube.name = gameData.letters[randomIndex[cubeIndex]].@object.name;
				
				currentQuestionCubes = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), currentQuestionCubes, new GameObject[] {gameCube});
			}
			
		}		
	
		InstantiateGamePoolElementsToGameReferences();
		
	}
	
	/// <summary>
	/// Each pool cube is copied twice. The meshParent copies lose their colliders and serve as the
	/// visible cubes. The clickParent copies have their renderers turned off and serve as invisible
	/// click targets. Both copies keep the source cube's local height.
	/// </summary>
	public virtual void InstantiateGamePoolElementsToGameReferences() {
		
		if (dragAndDropHierarchy) {
			// Old references are emptied before the previous parents are destroyed and new ones
			// built, so CreateReferences works only from the new hierarchy.
			dragAndDropHierarchy.EmptyReferences();
			Destroy(dragAndDropHierarchy.meshParent);
			Destroy(dragAndDropHierarchy.clickParent);
		}
		
		GameObject meshParent = new GameObject("meshParent");
		meshParent.transform.parent = gameReferences.transform;
		// Assigned before the collider pass, which finds the copies through
		// dragAndDropHierarchy.meshParent.
		dragAndDropHierarchy.meshParent = meshParent;
		
		int i = 0;
		float height;
		Vector3 localPosition;
		
		for (i = 0; i < currentQuestionCubes.Length; i++) {
			
			GameObject gameCube = (GameObject) Instantiate(currentQuestionCubes[i]);
			gameCube.transform.parent = meshParent.transform;
			
			height = currentQuestionCubes[i].transform.localPosition.y;
			localPosition = gameCube.transform.localPosition;
			localPosition.y = height;
			gameCube.transform.localPosition = localPosition;
			
			gameCube.name = currentQuestionCubes[i].name;
		}
		
		Component[] meshTransforms = dragAndDropHierarchy.meshParent.GetComponentsInChildren(typeof(Transform));
		foreach (Component component in meshTransforms)
			Destroy(component.collider);
		
		GameObject clickParent = new GameObject("clickParent");
		clickParent.transform.parent = gameReferences.transform;
		dragAndDropHierarchy.clickParent = clickParent;
		
		for (i = 0; i < currentQuestionCubes.Length; i++) {
			
			GameObject gameCube = (GameObject) Instantiate(currentQuestionCubes[i]);
			gameCube.transform.parent = clickParent.transform;
			
			height = currentQuestionCubes[i].transform.localPosition.y;
			localPosition = gameCube.transform.localPosition;
			localPosition.y = height;
			gameCube.transform.localPosition = localPosition;
			
			gameCube.name = currentQuestionCubes[i].name;
		}
		
		Component[] clickTransforms = dragAndDropHierarchy.clickParent.GetComponentsInChildren(typeof(Transform));
		foreach (Component component in clickTransforms)
			DisableRenderer(component.gameObject.renderer);
		
		if (dragAndDropHierarchy)
			dragAndDropHierarchy.CreateReferences();

		CreateTray();
	}
	
	
	public virtual void DisableRenderer(Renderer target) {
		if (target)
			target.enabled = false;
	}
	
	/// <summary>
	/// Lays out one slot per letter, centred on the tray prototype. With slot width w and gap 0.1w,
	/// the first offset is half the row width minus half a slot. Example: 3 slots, w = 1: (3 + 0.2)
	/// / 2 - 0.5 = 1.1, giving offsets -1.1, 0 and 1.1.
	/// </summary>
	public virtual void CreateTray() {
		
		DestroyTrayContainerElements();
		
		float cubeSpace = 0;
		float firstCubeSpace = (thisCubePoolObjects.Length*tray.renderer.bounds.size.x + (thisCubePoolObjects.Length-1)*(tray.renderer.bounds.size.x*0.1f))*0.5f - tray.renderer.bounds.size.x*0.5f;

		for (int trayIndex = 0; trayIndex < thisCubePoolObjects.Length; trayIndex++) {
			
			GameObject tempTray = (GameObject) Instantiate(tray);
			
			tempTray.transform.parent = trayContainer.transform;
			tempTray.transform.localPosition = tray.transform.localPosition + new Vector3 (0 - firstCubeSpace + cubeSpace, 0, 0);
			// Slots are numbered from 1, so the first slot is the tray name followed by 1.
			tempTray.name = tray.name + (trayIndex+1);
			tempTray.SetActive(true);
			
			trayContainerElements = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), trayContainerElements, new GameObject[] {tempTray});
			
			cubeSpace += tray.renderer.bounds.size.x + tray.renderer.bounds.size.x*0.1f;
		}
		
		SetCubesOriginalPositionToBounds();
	}
	
	/// <summary>
	/// Finds the click object whose parent name is the position, the prefab name and "_p", and
	/// moves that parent onto the matching tray slot. The raw y component of the parent's rotation
	/// quaternion is then set to 0.
	/// </summary>
	public virtual void SetCubesOnTray() {
		for (int i = 0; i < dragAndDropHierarchy.clickObjects.Length; i++) {
			for (int j = 0; j < thisCubePoolObjects.Length; j++) {
				if (dragAndDropHierarchy.clickObjects[i].transform.parent.name == j + thisCubePoolObjects[j].name + "_p") {
					dragAndDropHierarchy.clickObjects[i].transform.parent.position = trayContainerElements[j].transform.position;
					
					Quaternion tempRotation = dragAndDropHierarchy.clickObjects[i].transform.parent.rotation;
					tempRotation.y = 0;
					dragAndDropHierarchy.clickObjects[i].transform.parent.rotation = tempRotation;
				}
			}
		}
	}
	
	/// <summary>
	/// Treats clickObjects[i] as the i-th letter of the word and gives it slot i as its home. When
	/// the same prefab occurs again at j, slot j is added as another home. Example: a letter at
	/// positions 1 and 3 gives both click objects slots 1 and 3, so either copy fits either slot.
	/// </summary>
	public virtual void SetCubesOriginalPositionToBounds() {
		int i, j;

		for (i = 0; i < thisCubePoolObjects.Length; i++) {
			dragAndDropHierarchy.clickObjects[i].SetOriginalPosition(trayContainerElements[i].transform.position);
			for (j = 0; j < thisCubePoolObjects.Length; j++)
				if ((thisCubePoolObjects[i] == thisCubePoolObjects[j]) && (i != j))
					dragAndDropHierarchy.clickObjects[i].AddOriginalPosition(trayContainerElements[j].transform.position);
		}
		
		for (i = 0; i < trayContainerElements.Length; i++)
			trayContainerElements[i].transform.position = trayContainerElements[i].transform.position + new Vector3 (0, -dragAndDropHierarchy.clickObjects[i].renderer.bounds.size.y/2, 0);
		
		DestroyMeshObjectColliders();
	}
	
	public virtual void DestroyMeshObjectColliders() {
		
		for (int i = 0; i < dragAndDropHierarchy.meshObjects.Length; i++)
			Destroy(dragAndDropHierarchy.meshObjects[i].collider);
		
		SetCameraPosition();
	}
	
	/// <summary>
	/// Maps the camera zoom onto 0–1 between its minimum and maximum. Example: minimum 2, maximum
	/// 10, distance 6 gives (6 - 2) / 8 = 0.5. If maximum equals minimum, the division is by zero.
	/// </summary>
	public virtual void SetCameraPosition() {
		float interval = camera1.zoomPositionMaximum - camera1.zoomPositionMinimum;
		float scaleDistanceBounds = (camera1.zoomDistance - camera1.zoomPositionMinimum)/interval;
		
		SetBoundAnimation(scaleDistanceBounds);
	}

    /// <summary>
    /// Freezes the bounds animation at zoomScale times its clip length, for example 1 second of a
    /// 2-second clip at 0.5. Speed 0 with Play and Sample applies that pose at once and holds it.
    /// </summary>
    public virtual void SetBoundAnimation(float zoomScale) {
		
		if (boundsAnimation) {
	      	boundsAnimation[boundsAnimation.clip.name].time = boundsAnimation[boundsAnimation.clip.name].length*zoomScale;
	      	boundsAnimation[boundsAnimation.clip.name].speed = 0;
	      	boundsAnimation.Play();
			boundsAnimation.Sample();
		}
    }
	
	/// <summary>
	/// Switches the game data to the new language, leaves the game and reloads the quiz window and
	/// questions.
	/// </summary>
	public override void OnLanguageChanged() {
		gameDataManager.langId = kData.language.id;
		gameData = gameDataManager.GetCurrentGameData();
		
		DoExitLogic(true);
		windowQuizAlphabet.AwakeEditor();
		DoGetQuestions();
	}

}

/// <summary>
/// Serializable record linking a name to a cube object and a sound object.
/// </summary>
[System.Serializable]
public class KezdoBetukLetterStruct {
	public string name;
	public GameObject cube;
	public GameObject sound;
		
}

/// <summary>
/// Serializable holder for a single update flag.
/// </summary>
[System.Serializable]
public class KezdoBetukEditorClass {
	public bool	update;	
}
