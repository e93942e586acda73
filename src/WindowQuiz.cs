/*
 * Runs a multiple-choice quiz inside a kWindow. Callers feed in the question, the answers, the
 * correct index and the scores, and on each draw Content shows either the question with its answer
 * rows or, when the button state is Evaluate, the rating screen. Each text is kept twice, raw and
 * for display. In right-to-left languages the display copy is made at draw time, because wrapping
 * needs the content width, and the questionUpdated, answersUpdated and textsUpdated flags say when
 * a copy must be rebuilt. After each draw FitHeight resizes the window to what was laid out. The
 * button state drives the flow: None, then Next after an answer click, then Waiting or Evaluate,
 * and Restart brings it back to None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Quiz window: a question with lettered answers (one click per question), a footer with the
/// question counter, the scores and a state button (next or restart), and an evaluation screen with
/// a rating text by score band. Its texts come from the service language data
/// (windows/windowDataType: title, restartButton, evaluation_1..6). A click on an answer raises
/// OnQuizCorrectAnswerClicked or OnQuizWrongAnswerClicked, Next raises OnQuizNextClicked, Restart
/// raises OnEvaluateRestartClicked.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Windows/WindowQuiz")]
public class WindowQuiz : kWindow {
	/// <summary>
	/// This is the key under windows in the service language data that GetWindowTitle and
	/// GetWindowTexts read.
	/// </summary>
	public string windowDataType = "quiz";
	/// <summary>
	/// These are the rating image pools that SetScores draws from at random; an empty pool gives no
	/// image.
	/// </summary>
	public Texture2D[] imagesExcellent = new Texture2D[0];
	public Texture2D[] imagesRight = new Texture2D[0];

	/// <summary>
	/// LoadButtonTextures fills the state button images, while textureEvaluation holds the rating
	/// image that SetScores sets.
	/// </summary>
	[HideInInspector]
	public Texture2D textureCorrect;
	[HideInInspector]
	public Texture2D textureNext;
	[HideInInspector]
	public Texture2D textureWaiting;
	[HideInInspector]
	public Texture2D textureWrong;
	[HideInInspector]
	public Texture2D textureRestart;
	[HideInInspector]
	public Texture2D textureEvaluation;

	/// <summary>
	/// question and answers are what gets drawn, converted for right to left. rawQuestion and
	/// rawAnswers are the source text used for speech, for measuring and for converting again.
	/// </summary>
	protected string question = string.Empty;
	protected string rawQuestion = string.Empty;
	protected string[] answers = new string[0];
	protected string[] rawAnswers = new string[0];
	/// <summary>
	/// -1 means no correct answer is set or no answer is clicked; with a correctAnswer of -1, every
	/// click counts as wrong.
	/// </summary>
	protected int correctAnswer = -1;
	protected int clickedAnswer = -1;
	protected int scoreCorrect;
	protected int scoreWrong;
	/// <summary>
	/// currentQuestion is 0-based and maxQuestion is the count, so the footer shows currentQuestion
	/// + 1 of maxQuestion.
	/// </summary>
	protected int currentQuestion;
	protected int maxQuestion;
	protected QuizButtonState buttonState = QuizButtonState.None;
	protected bool buttonsEnabled = true;
	protected bool texturesVisible;
	/// <summary>
	/// A false flag means the display copy must be rebuilt at the next draw; a false heightUpdated
	/// lets FitHeight resize the window.
	/// </summary>
	protected bool questionUpdated;
	protected bool answersUpdated;
	protected bool textsUpdated;
	protected bool heightUpdated;
	/// <summary>
	/// SetQuestion sets this so that the next quiz draw speaks the question one time.
	/// </summary>
	protected bool readContent;
	protected int lastWidth;
	/// <summary>
	/// This holds the last question text handed to speech, so the same question is not spoken
	/// twice.
	/// </summary>
	protected string lastSpeechText = string.Empty;
	protected Dictionary<string, string> texts = new Dictionary<string, string>();
	protected Dictionary<string, string> rawTexts = new Dictionary<string, string>();
	protected QuizItem[] boardGameQuizItems = new QuizItem[0];

	public virtual void AwakeEditor() {
	}

	/// <summary>
	/// The engine's Reset: the quiz window's defaults.
	/// </summary>
	public override void Reset() {
		// Quiz windows get the quiz icon and a centred title, and they cannot be closed.
		iconType = WindowIconType.Quiz;
		titleAlign = WindowTitleAlign.Center;
		windowType = WindowType.Quiz;
		closable = false;
	}

	public override void Initialize() {
		// Button images are loaded only on the first Initialize; after that the language and skin
		// handlers reload them.
		if (!initialized) LoadButtonTextures();
		base.Initialize();
	}

	/// <summary>
	/// Clears the window for a new round; the cleared flags make the next draw reload the title and
	/// texts, rebuild the display text and refit the height.
	/// </summary>
	public virtual void ResetWindow() {
		ClearQuestion();
		ClearAnswers();
		ResetCorrectAnswer();
		ResetScores();
		SetButtonState(QuizButtonState.None);
		heightUpdated = false;
		textsUpdated = false;
		questionUpdated = false;
		answersUpdated = false;
	}

	/// <summary>
	/// A new width invalidates the converted texts; lastWidth keeps the width until the next call.
	/// </summary>
	public override void SetSize(int newWidth, int newHeight) {
		// A call with the same width only resizes. A new width marks the texts, question, answers
		// and height as stale, so right-to-left wrapping is redone for that width.
		if (lastWidth != newWidth) {
			UpdateTexts();
			UpdateQuestion();
			UpdateAnswers();
			UpdateHeight();
		}
		lastWidth = newWidth;
		base.SetSize(newWidth, newHeight);
	}

	public virtual void UpdateHeight() {
		heightUpdated = false;
	}

	public virtual void UpdateTexts() {
		textsUpdated = false;
	}

	// Question

	public virtual void ClearQuestion() {
		question = string.Empty;
		rawQuestion = string.Empty;
	}

	public virtual void SetQuestion(string s) {
		ClearQuestion();
		question = s;
		rawQuestion = s;
		UpdateQuestion();
		// The question is spoken at the next quiz draw, after it has been laid out.
		readContent = true;
	}

	/// <summary>
	/// Right-to-left text is converted at the next draw (it needs the width); other text is ready.
	/// </summary>
	public virtual void UpdateQuestion() {
		// For right to left only the flag is cleared; ContentQuiz then converts rawQuestion with
		// the width and asks for a new height.
		if (kService.data.IsRightToLeft()) questionUpdated = false;
		else {
			UpdateHeight();
			questionUpdated = true;
		}
	}

	public virtual void SetQuestionEvent(string header, string text) {
	}

	public virtual void SetQuestionYear(string header, string text) {
	}

	public virtual void UpdateQuestionEvent() {
	}

	public virtual void UpdateQuestionYear() {
	}

	/// <summary>
	/// Speaks the question once per new text.
	/// </summary>
	public virtual void ReadContent() {
		// Whitespace-only text is not spoken, but it is still recorded so that it is not tried
		// again on each call.
		if (lastSpeechText != rawQuestion) {
			if (rawQuestion != null && rawQuestion.Trim() != string.Empty) k.textToSpeech.GetSpeechByType(rawQuestion, "WindowQuiz");
			lastSpeechText = rawQuestion;
		}
	}

	public virtual string GetRawQuestion() {
		return rawQuestion;
	}

	// Answers

	public virtual void ClearAnswers() {
		// Clearing the answers also forgets the correct and clicked indexes, so SetCorrectAnswer
		// must come after SetAnswers.
		answers = new string[0];
		rawAnswers = new string[0];
		clickedAnswer = -1;
		correctAnswer = -1;
		UpdateHeight();
	}

	public virtual void SetAnswers(string[] s) {
		ClearAnswers();
		// answers gets its own copy because ShuffleAnswers swaps both arrays, and with one shared
		// array every swap would be done twice and undone. rawAnswers is the caller's own array,
		// so shuffling reorders that array too.
		answers = s != null ? (string[])s.Clone() : null;
		rawAnswers = s;
		UpdateAnswers();
	}

	public virtual void AddAnswer(string s) {
		if (!kUtils.StringEmpty(s)) {
			// Empty strings are skipped, but the answers are still marked for update.
			answers = answers.Concat(new string[] { s }).ToArray();
			rawAnswers = rawAnswers.Concat(new string[] { s }).ToArray();
		}
		UpdateAnswers();
	}

	public virtual void UpdateAnswers() {
		if (kService.data.IsRightToLeft()) answersUpdated = false;
		else {
			UpdateHeight();
			answersUpdated = true;
		}
	}

	/// <summary>
	/// count random swaps of two answers; the correct index follows its answer.
	/// </summary>
	public virtual void ShuffleAnswers(int count) {
		// Random.Range with int bounds leaves out the upper bound, so both picks are valid
		// indexes; with zero or one answer both picks are 0 and nothing moves. For example, with
		// correctAnswer 2, a swap of 0 and 2 leaves correctAnswer at 0.
		for (int i = 0; i < count; i++) {
			int randFirst = UnityEngine.Random.Range(0, rawAnswers.Length);
			int randSecond = UnityEngine.Random.Range(0, rawAnswers.Length);
			if (randFirst != randSecond) {
				string tempAnswer = answers[randFirst];
				answers[randFirst] = answers[randSecond];
				answers[randSecond] = tempAnswer;
				string tempRawAnswer = rawAnswers[randFirst];
				rawAnswers[randFirst] = rawAnswers[randSecond];
				rawAnswers[randSecond] = tempRawAnswer;
				if (correctAnswer == randFirst) correctAnswer = randSecond;
				else if (correctAnswer == randSecond) correctAnswer = randFirst;
			}
		}
	}

	public virtual int GetAnswersCount() {
		return rawAnswers.Length;
	}

	public virtual string[] GetRawAnswers() {
		return rawAnswers;
	}

	public virtual void ResetCorrectAnswer() {
		SetCorrectAnswer(-1);
	}

	public virtual void SetCorrectAnswer(int index) {
		correctAnswer = index;
		clickedAnswer = -1;
	}

	public virtual int GetCorrectAnswer() {
		return correctAnswer;
	}

	public virtual int[] GetCorrectAnswers() {
		return new int[] { correctAnswer };
	}

	public virtual bool HasCorrectAnswer() {
		return correctAnswer > -1;
	}

	public virtual int GetClickedAnswer() {
		return clickedAnswer;
	}

	public virtual bool HasClickedAnswer() {
		return clickedAnswer > -1;
	}

	/// <summary>
	/// The question's one click: counts it, shows Next (the answers show right and wrong) and raises
	/// OnQuizCorrectAnswerClicked or OnQuizWrongAnswerClicked.
	/// </summary>
	public virtual void DoAnswerClick(int index) {
		// Further clicks are ignored while the buttons are disabled or after an earlier click.
		// SetCorrectAnswer or ClearAnswers opens the question again by setting clickedAnswer back
		// to -1.
		if (!buttonsEnabled || clickedAnswer > -1) return;
		clickedAnswer = index;
		bool correct = index == correctAnswer;
		if (correct) scoreCorrect++;
		else scoreWrong++;
		SetButtonState(QuizButtonState.Next);
		k.events.DoCustomEvent(correct ? "OnQuizCorrectAnswerClicked" : "OnQuizWrongAnswerClicked", new object[] { index });
	}

	/// <summary>
	/// After the last question Next shows the evaluation, before it raises OnQuizNextClicked.
	/// </summary>
	protected virtual void DoNextClick() {
		// For example, with maxQuestion 5, Next on currentQuestion 4 (the fifth question) gives 5
		// >= 5 and opens the evaluation. UpdateTexts makes ContentEvaluate reload the texts and
		// speak the rating.
		if (currentQuestion + 1 >= maxQuestion) {
			SetButtonState(QuizButtonState.Evaluate);
			UpdateTexts();
		} else {
			SetButtonState(QuizButtonState.Waiting);
			// The state stays Waiting until SetButtonState or ResetWindow changes it; the event
			// carries a single null argument.
			k.events.DoCustomEvent("OnQuizNextClicked", new object[1]);
		}
	}

	protected virtual void DoRestartClick() {
		// Restart only sets the state back to None and raises the event; the scores and the
		// question stay until they are set again.
		SetButtonState(QuizButtonState.None);
		kService.events.DoCustomEvent("OnEvaluateRestartClicked", new object[1]);
	}

	// Scores and state

	public virtual void SetScores(int _scoreCorrect, int _scoreWrong, int _currentQuestion, int _maxQuestion) {
		SetScores(_scoreCorrect, _scoreWrong, _currentQuestion, _maxQuestion, true);
	}

	/// <summary>
	/// With showTextures a score of 100 % picks an excellent image, 80 % or more a right image.
	/// </summary>
	public virtual void SetScores(int _scoreCorrect, int _scoreWrong, int _currentQuestion, int _maxQuestion, bool showTextures) {
		scoreCorrect = _scoreCorrect;
		scoreWrong = _scoreWrong;
		currentQuestion = _currentQuestion;
		maxQuestion = _maxQuestion;
		// The old image is cleared first, so a lower score shows none. For example, 4 correct and
		// 1 wrong is 80 %, which gives an imagesRight picture, while 3 and 2 (60 %) gives no
		// image.
		SetTextures(null);
		SetTexturesVisible(false);
		if (showTextures) {
			int scorePercent = GetScorePercent(scoreCorrect, scoreWrong);
			if (scorePercent == 100) {
				SetTextures(GetRandomTexture(imagesExcellent));
				SetTexturesVisible(true);
			} else if (scorePercent >= 80) {
				SetTextures(GetRandomTexture(imagesRight));
				SetTexturesVisible(true);
			}
		}
	}

	public virtual void ResetScores() {
		SetScores(0, 0, 0, 0);
	}

	public virtual void SetTextures(Texture2D texture) {
		textureEvaluation = texture;
	}

	public virtual void SetTexturesVisible(bool visible) {
		texturesVisible = visible;
	}

	public virtual bool GetTexturesVisible() {
		return texturesVisible;
	}

	public virtual void SetButtonState(QuizButtonState state) {
		buttonState = state;
	}

	public virtual QuizButtonState GetButtonState() {
		return buttonState;
	}

	public virtual void SetButtonsEnabled(bool _enabled) {
		buttonsEnabled = _enabled;
	}

	public virtual bool GetButtonsEnabled() {
		return buttonsEnabled;
	}

	public virtual GUIFadingState GetFadingState() {
		return fadingState;
	}

	public virtual QuizItem[] GetBoardGameQuizItems() {
		return boardGameQuizItems;
	}

	/// <summary>
	/// The quiz logic's questions, which the board game and its export take.
	/// </summary>
	public virtual void SetBoardGameQuizItems(QuizItem[] items) {
		boardGameQuizItems = items;
	}

	// Picture and sound (the alphabet window)

	public virtual void GetAllExternalAudio() {
	}

	public virtual void LoadExternalAudio() {
	}

	public virtual void SetSoundName(string _soundName) {
	}

	public virtual void SetImage(Texture2D _image) {
	}

	public virtual void LoadCurrentQuestionImage(string imageName) {
	}

	public virtual void ContentImage(Rect rect, bool isRTL, Event _event) {
	}

	public virtual void ExternalAudioPlayAfterLoad() {
	}

	// Drawing

	protected virtual bool IsSizeValid(Vector2 textSize) {
		return true;
	}

	protected override void Content(Rect rect, bool isRTL, Event e) {
		// heightUpdated is cleared on every draw, so the FitHeight of the chosen view resizes the
		// window to its content each time.
		heightUpdated = false;
		if (buttonState == QuizButtonState.Evaluate) ContentEvaluate(rect, isRTL, e);
		else {
			ContentQuiz(rect, isRTL, e);
			// Speech comes after drawing, so the question is already on screen; the flag limits it
			// to one time per SetQuestion.
			if (readContent) {
				ReadContent();
				readContent = false;
			}
		}
	}

	/// <summary>
	/// The rating image, the rating text (red under 80 %, green from 80 %) and the restart button.
	/// </summary>
	protected virtual void ContentEvaluate(Rect rect, bool isRTL, Event e) {
		// Loading the texts here also speaks the rating, once for each reload; DoNextClick and
		// OnDisable trigger a reload by clearing the flag.
		if (!textsUpdated) {
			GetWindowTitle();
			GetWindowTexts();
			k.textToSpeech.GetSpeechByType(GetRawEvaluationText(GetScorePercent(scoreCorrect, scoreWrong)), "WindowQuiz");
			textsUpdated = true;
		}
		// contentHeight counts by hand the space that the layout calls take, using 25-pixel gaps
		// around an image and 50 without one. For example, without an image it is 50 + label + 50
		// + separator with its margins + button height.
		int contentHeight = 0;
		int scorePercent = GetScorePercent(scoreCorrect, scoreWrong);
		GUIStyle evaluationLabel = GUI.skin.GetStyle("Label Bold");
		GUIStyle evaluationButton = GUI.skin.GetStyle("Evaluate Button Restart");
		GUIStyle labelFail = GUI.skin.GetStyle("Label Red Bold");
		GUIStyle separator = GUI.skin.GetStyle("Evaluate Separator");
		GUIStyle evaluationIcon = GUI.skin.GetStyle("Text Game Evaluation Icon");
		Texture2D texture = textureEvaluation;

		GUILayout.BeginVertical();
		if (texture) {
			GUILayout.Space(25);
			contentHeight += 25;
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Box(new GUIContent(texture), evaluationIcon);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			contentHeight += (int)evaluationIcon.fixedHeight;
		}
		GUILayout.Space(!texture ? 50 : 25);
		contentHeight += (!texture ? 50 : 25);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		string evaluationText = GetEvaluationText(scorePercent);
		// Below 80 % the rating is red; its height is measured with Label Bold plus the red
		// style's margins.
		GUILayout.Label(evaluationText, scorePercent < 80 ? "Label Red Bold" : "Label Green Bold");
		contentHeight += (int)evaluationLabel.CalcHeight(new GUIContent(evaluationText), rect.width) + labelFail.margin.top + labelFail.margin.bottom;
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space(!texture ? 50 : 25);
		contentHeight += (!texture ? 50 : 25);
		GUILayout.Box(string.Empty, separator);
		contentHeight += (int)(separator.fixedHeight + separator.margin.top + separator.margin.bottom);
		// restartButton always exists because GetWindowTexts fills in defaults, and a click here
		// ends in DoRestartClick, like the footer button.
		if (GUILayout.Button(texts["restartButton"], "Evaluate Button Restart")) DoRestartClick();
		contentHeight += (int)evaluationButton.fixedHeight;
		GUILayout.EndVertical();

		FitHeight(contentHeight);
	}

	/// <summary>
	/// The question, then one row per answer (letter and text), coloured right and wrong after the
	/// click; a row is a button until an answer is clicked.
	/// </summary>
	protected virtual void ContentQuiz(Rect rect, bool isRTL, Event e) {
		// This view needs only the title; GetWindowTexts runs on the evaluation screen.
		if (!textsUpdated) {
			GetWindowTitle();
			textsUpdated = true;
		}
		bool isLatin = kService.data.IsLatin();
		GUIStyle buttonStyle = GUI.skin.GetStyle("Quiz Game Button");
		GUIStyle letterStyle = GUI.skin.GetStyle("Quiz Game Letter Normal");
		GUIStyle questionStyle = GUI.skin.GetStyle("Quiz Game Question Label");
		GUIStyle answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Normal");
		GUIStyle separatorStyle = GUI.skin.GetStyle("Quiz Game Button Separator");

		// The right-to-left question is wrapped for this width once, and then the height is
		// refitted.
		if (!questionUpdated && isRTL) {
			question = kConverter.TextToRTL(rawQuestion, rect.width, questionStyle);
			UpdateHeight();
			questionUpdated = true;
		}

		int contentHeight = questionStyle.margin.top;
		int questionLabelHeight = (int)questionStyle.CalcHeight(new GUIContent(question), rect.width);
		GUI.Label(new Rect(0, contentHeight, rect.width, questionLabelHeight), question, questionStyle);
		contentHeight += questionLabelHeight + questionStyle.margin.bottom;

		// buttonMaxWidth is the width of the widest answer, capped at the space beside the letter
		// column. For example, a width of 400, a letter column of 40 and answers 120 and 500 wide
		// give 360.
		int buttonMaxWidth = 0;
		int letterStyleWidth = (int)(letterStyle.fixedWidth + letterStyle.margin.left + letterStyle.margin.right);
		for (int i = 0; i < rawAnswers.Length; i++) {
			float answerWidth = rect.width - letterStyleWidth;
			string text = !isRTL ? rawAnswers[i] : kConverter.TextToRTL(rawAnswers[i]);
			Vector2 size = answerStyle.CalcSize(new GUIContent(text));
			if (size.x <= answerWidth) answerWidth = size.x;
			if ((int)answerWidth > buttonMaxWidth) buttonMaxWidth = (int)answerWidth;
		}

		// Right to left the answers are rewrapped to buttonMaxWidth, which is why this comes after
		// the width pass.
		if (!answersUpdated && isRTL) {
			answers = new string[0];
			for (int i = 0; i < rawAnswers.Length; i++) answers = answers.Concat(new string[] { kConverter.TextToRTL(rawAnswers[i], buttonMaxWidth, answerStyle) }).ToArray();
			UpdateHeight();
			answersUpdated = true;
		}

		// xPoints is the left edge of the answer column in left to right and its right edge in
		// right to left, so letters and labels are centred together. For example, with width 400,
		// maximum 360 and letters 40: left to right xPoints is 40, letters sit at 0 and labels run
		// from 40 to 400; right to left xPoints is 400, labels start at 0 and letters at 360 plus
		// the letter margin.
		float xPoints = !isRTL ? (rect.width / 2) - (buttonMaxWidth / 2) + (letterStyleWidth / 2) : (rect.width / 2) + (buttonMaxWidth / 2) + (letterStyleWidth / 2);
		for (int i = 0; i < answers.Length; i++) {
			// Colours apply only after a click and only when a correct answer is set: the clicked
			// wrong row, the correct row, and normal for the rest. Before a click the Normal
			// styles fetched above stay in use.
			if (clickedAnswer > -1 && correctAnswer > -1) {
				if (i == clickedAnswer && i != correctAnswer) {
					letterStyle = GUI.skin.GetStyle("Quiz Game Letter Wrong");
					answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Wrong");
				} else if (i == correctAnswer) {
					letterStyle = GUI.skin.GetStyle("Quiz Game Letter Correct");
					answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Correct");
				} else {
					letterStyle = GUI.skin.GetStyle("Quiz Game Letter Normal");
					answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Normal");
				}
			}
			// A row is as tall as the button style or the wrapped answer, whichever is taller,
			// plus the button margins.
			int labelHeight = (int)buttonStyle.fixedHeight;
			int labelResult = (int)answerStyle.CalcHeight(new GUIContent(answers[i]), buttonMaxWidth);
			if (labelResult > labelHeight) labelHeight = labelResult;
			labelHeight += buttonStyle.margin.top + buttonStyle.margin.bottom;

			// An invisible button across the full row takes the click while the labels draw the
			// row; after a click the rows are plain labels.
			if (buttonsEnabled && clickedAnswer < 0)
				if (GUI.Button(new Rect(0, contentHeight, rect.width, labelHeight), answers[i], GUIStyle.none)) DoAnswerClick(i);

			float labelX = isRTL ? xPoints - buttonMaxWidth - letterStyleWidth : xPoints;
			GUI.Label(new Rect(labelX, contentHeight, buttonMaxWidth, labelHeight), answers[i], answerStyle);

			// Latin languages letter the answers from QUIZ_ABC_LETTERS, while others number them
			// from 1.
			string letterText = !isLatin ? kConverter.TextToRTL(string.Empty + (i + 1)) : string.Empty + kConstants.QUIZ_ABC_LETTERS[i];
			float letterX = isRTL ? (xPoints - letterStyleWidth) + letterStyle.margin.left : xPoints - letterStyleWidth;
			// The letter is centred vertically in its row.
			GUI.Label(new Rect(letterX, contentHeight + ((labelHeight / 2) - (letterStyle.fixedHeight / 2)), letterStyle.fixedWidth, letterStyle.fixedHeight), letterText, letterStyle);
			contentHeight += labelHeight;

			// Separators go between rows only, not after the last one.
			if (i < answers.Length - 1) {
				GUI.Box(new Rect(0, contentHeight, rect.width, separatorStyle.fixedHeight), string.Empty, separatorStyle);
				contentHeight += (int)separatorStyle.fixedHeight;
			}
		}

		FitHeight(contentHeight);
	}

	/// <summary>
	/// Sizes the window to the content height once per height update.
	/// </summary>
	protected virtual void FitHeight(int contentHeight) {
		if (!heightUpdated) {
			// The height is the content plus the header, the footer, the content padding and 4
			// pixels; the width is passed on unchanged.
			SetSize(width, (int)(headerStyle.fixedHeight + footerStyle.fixedHeight + contentStyle.padding.top + contentStyle.padding.bottom + contentHeight + 4));
			heightUpdated = true;
		}
	}

	/// <summary>
	/// The question counter (1-based), the correct and wrong counts and the state button; right to
	/// left the row is mirrored. WindowQuizTortTopoCsatak shows this footer through base.Footer;
	/// WindowQuizIdospiral calls it too and then draws its own copy over it.
	/// </summary>
	protected override void Footer(Rect rect, bool isRTL, Event e) {
		GUIStyle labelTexStyle = GUI.skin.GetStyle("Quiz Game Score Label");
		GUILayout.BeginArea(rect);
		GUILayout.BeginHorizontal();
		// Right to left the state button comes first, so the row reads from the other side.
		if (isRTL) {
			StateButton();
			GUILayout.Box(string.Empty, "Quiz State Button Separator");
		}
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (isRTL) {
			// Each number goes through TextToRTL on its own, on either side of the slash.
			GUILayout.Label(kConverter.TextToRTL((currentQuestion + 1) + "") + "/" + kConverter.TextToRTL(maxQuestion + ""), labelTexStyle);
			GUILayout.Box(string.Empty, "Quiz Game Score Icon All");
			GUILayout.FlexibleSpace();
			GUILayout.Label(kConverter.TextToRTL(scoreCorrect + ""), labelTexStyle);
			GUILayout.Box(string.Empty, "Quiz Game Score Icon Correct");
			GUILayout.FlexibleSpace();
			GUILayout.Label(kConverter.TextToRTL(scoreWrong + ""), labelTexStyle);
			GUILayout.Box(string.Empty, "Quiz Game Score Icon Wrong");
		} else {
			GUILayout.Box(string.Empty, "Quiz Game Score Icon All");
			GUILayout.Label((currentQuestion + 1) + "/" + maxQuestion, labelTexStyle);
			GUILayout.FlexibleSpace();
			GUILayout.Box(string.Empty, "Quiz Game Score Icon Correct");
			GUILayout.Label(scoreCorrect.ToString(), labelTexStyle);
			GUILayout.FlexibleSpace();
			GUILayout.Box(string.Empty, "Quiz Game Score Icon Wrong");
			GUILayout.Label(scoreWrong.ToString(), labelTexStyle);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		if (!isRTL) {
			GUILayout.Box(string.Empty, "Quiz State Button Separator");
			StateButton();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// The footer's state button: Next goes on, Evaluate restarts.
	/// </summary>
	protected virtual void StateButton() {
		// Clicks in None, Waiting, Correct or Wrong do nothing; None shows no image, because
		// GetButtonTexture returns null for it.
		if (GUILayout.Button(new GUIContent(GetButtonTexture(buttonState)), "Quiz State Button")) {
			if (buttonState == QuizButtonState.Next) DoNextClick();
			else if (buttonState == QuizButtonState.Evaluate) DoRestartClick();
		}
	}

	// Texts and textures

	/// <summary>
	/// The title from the service language data (windows/windowDataType/title); "..." without it.
	/// </summary>
	protected virtual void GetWindowTitle() {
		title = kConstants.STRING_TRIPLE_DOTS;
		if (kJson.JsonContainsKey(kData.language.service, "windows/" + windowDataType + "/title")) {
			title = kJson.JsonToString(kData.language.service["windows"][windowDataType]["title"]);
			// rawTitle is updated only when the data holds a title.
			rawTitle = title;
			if (kService.data.IsRightToLeft()) title = kConverter.TextToRTL(title);
		}
	}

	/// <summary>
	/// The window's texts from the service language data (windows/windowDataType), raw and
	/// converted; restartButton and evaluation_1..6 are "..." when the data lacks them.
	/// </summary>
	public virtual void GetWindowTexts() {
		texts = new Dictionary<string, string>();
		rawTexts = new Dictionary<string, string>();
		string[] keys = new string[] { "restartButton", "evaluation_1", "evaluation_2", "evaluation_3", "evaluation_4", "evaluation_5", "evaluation_6" };
		for (int i = 0; i < keys.Length; i++) {
			// Defaults are set first, and then every key of the data block overrides or adds its
			// entry, including keys beyond the seven defaults such as help. Both dictionaries are
			// new on each call.
			texts[keys[i]] = kConstants.STRING_TRIPLE_DOTS;
			rawTexts[keys[i]] = kConstants.STRING_TRIPLE_DOTS;
		}
		if (kJson.JsonContainsKey(kData.language.service, "windows/" + windowDataType)) {
			LitJson.JsonData data = kData.language.service["windows"][windowDataType];
			foreach (string key in data.Keys) {
				string text = kJson.JsonToString(data[key]);
				rawTexts[key] = text;
				texts[key] = kService.data.IsRightToLeft() ? kConverter.TextToRTL(text) : text;
			}
		}
	}

	public virtual string GetEvaluationText(int scorePercent) {
		return texts[GetEvaluationKey(scorePercent)];
	}

	public virtual string GetRawEvaluationText(int scorePercent) {
		return rawTexts[GetEvaluationKey(scorePercent)];
	}

	/// <summary>
	/// The rating bands: 100, 80 and up, 60, 40, 20 and below 20.
	/// </summary>
	protected virtual string GetEvaluationKey(int scorePercent) {
		// For example, 67 % gives evaluation_4 and 19 % gives evaluation_1.
		if (scorePercent == 100) return "evaluation_6";
		if (scorePercent >= 80) return "evaluation_5";
		if (scorePercent >= 60) return "evaluation_4";
		if (scorePercent >= 40) return "evaluation_3";
		if (scorePercent >= 20) return "evaluation_2";
		return "evaluation_1";
	}

	protected virtual int GetScorePercent(int _scoreCorrect, int _scoreWrong) {
		int scorePercent = 0;
		// This is the percentage of answered questions, rounded up: 2 correct out of 3 gives
		// 66.67, so 67, and no answers gives 0. The cap keeps the rounded-up value at 100 at most.
		if ((_scoreCorrect + _scoreWrong) > 0) scorePercent = (int)Mathf.Ceil(100f / (_scoreCorrect + _scoreWrong) * _scoreCorrect);
		if (scorePercent > 100) scorePercent = 100;
		return scorePercent;
	}

	protected virtual Texture2D GetRandomTexture(Texture2D[] fromArray) {
		Texture2D texture = null;
		// Returns null for a null or empty array.
		if (fromArray != null && fromArray.Length > 0) texture = fromArray[UnityEngine.Random.Range(0, fromArray.Length)];
		return texture;
	}

	protected virtual Texture2D GetButtonTexture(QuizButtonState state) {
		switch (state) {
			case QuizButtonState.Correct: return textureCorrect;
			case QuizButtonState.Next: return textureNext;
			case QuizButtonState.Evaluate: return textureRestart;
			case QuizButtonState.Waiting: return textureWaiting;
			case QuizButtonState.Wrong: return textureWrong;
		}
		return null;
	}

	/// <summary>
	/// The state button images: from Resources with a development skin, else from the current skin;
	/// right to left the " RTL" versions.
	/// </summary>
	protected virtual void LoadButtonTextures() {
		// The RTL suffix is the reason a language change reloads these images.
		string rtlPostfix = kService.data.IsRightToLeft() ? " RTL" : string.Empty;
		if (kService.skinManager.developmentSkin) {
			string prefix = kConstants.SKIN_GUI_MISC + "/" + kService.skinManager.developmentSkinPrefix + kConstants.QUIZ_BUTTON_TEXTURE_PREFIX + " ";
			textureCorrect = Resources.Load(prefix + kConstants.QUIZ_BUTTON_TEXTURE_CORRECT + rtlPostfix) as Texture2D;
			textureNext = Resources.Load(prefix + kConstants.QUIZ_BUTTON_TEXTURE_NEXT + rtlPostfix) as Texture2D;
			textureWaiting = Resources.Load(prefix + kConstants.QUIZ_BUTTON_TEXTURE_WAITING + rtlPostfix) as Texture2D;
			textureWrong = Resources.Load(prefix + kConstants.QUIZ_BUTTON_TEXTURE_WRONG + rtlPostfix) as Texture2D;
			textureRestart = Resources.Load(prefix + kConstants.QUIZ_BUTTON_TEXTURE_RESTART + rtlPostfix) as Texture2D;
		} else if (kSkinManager.skin != null) {
			SkinStruct skin = kSkinManager.skin;
			string prefix = skin.prefix + kConstants.QUIZ_BUTTON_TEXTURE_PREFIX + " ";
			textureCorrect = skin.LoadAsset(prefix + kConstants.QUIZ_BUTTON_TEXTURE_CORRECT + rtlPostfix, typeof(Texture2D)) as Texture2D;
			textureNext = skin.LoadAsset(prefix + kConstants.QUIZ_BUTTON_TEXTURE_NEXT + rtlPostfix, typeof(Texture2D)) as Texture2D;
			textureWaiting = skin.LoadAsset(prefix + kConstants.QUIZ_BUTTON_TEXTURE_WAITING + rtlPostfix, typeof(Texture2D)) as Texture2D;
			textureWrong = skin.LoadAsset(prefix + kConstants.QUIZ_BUTTON_TEXTURE_WRONG + rtlPostfix, typeof(Texture2D)) as Texture2D;
			textureRestart = skin.LoadAsset(prefix + kConstants.QUIZ_BUTTON_TEXTURE_RESTART + rtlPostfix, typeof(Texture2D)) as Texture2D;
		}
	}

	// Events

	public override void OnDisable() {
		// When the window is enabled again, it reloads its title and texts at the next draw.
		textsUpdated = false;
		base.OnDisable();
	}

	public override void OnLanguageChanged(object[] @params) {
		// Before Initialize there is nothing to refresh. A language change can switch the text
		// direction, so the texts, display copies, height and button images are all redone.
		if (initialized) {
			UpdateTexts();
			UpdateQuestion();
			UpdateAnswers();
			UpdateHeight();
			LoadButtonTextures();
		}
	}

	public override void OnSkinChanged(object[] @params) {
		// A skin change keeps the texts but changes styles and sizes, so the layout and the images
		// are redone.
		if (initialized) {
			UpdateQuestion();
			UpdateAnswers();
			UpdateHeight();
			LoadButtonTextures();
		}
	}
}
