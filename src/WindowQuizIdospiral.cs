using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Window quiz idospiral.
/// </summary>
[System.Serializable]
[AddComponentMenu("Accessories/Windows/WindowQuiz")]
public class WindowQuizIdospiral : WindowQuiz
{
	/// <summary>
	/// The text padding.
	/// </summary>
	public int textPadding = 10;
	
	/// <summary>
	/// The question event.
	/// </summary>
	protected string questionEvent = String.Empty; // string
	
	/// <summary>
	/// The raw question event.
	/// </summary>
	protected string rawQuestionEvent = String.Empty; // string
	
	/// <summary>
	/// The question event header.
	/// </summary>
	protected string questionEventHeader = String.Empty; // string
	
	/// <summary>
	/// The raw question event header.
	/// </summary>
	protected string rawQuestionEventHeader = String.Empty; // string
	
	/// <summary>
	/// The question year.
	/// </summary>
	protected string questionYear = String.Empty; // string
	
	/// <summary>
	/// The raw question year.
	/// </summary>
	protected string rawQuestionYear = String.Empty; // string
	
	/// <summary>
	/// The question year header.
	/// </summary>
	protected string questionYearHeader = String.Empty; // string
	
	/// <summary>
	/// The raw question year header.
	/// </summary>
	protected string rawQuestionYearHeader = String.Empty; // string
	
	/// <summary>
	/// The question event updated.
	/// </summary>
	protected bool questionEventUpdated; // bool
	
	/// <summary>
	/// The question year updated.
	/// </summary>
	protected bool questionYearUpdated; // bool
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void  Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public override void  Reset()
	{
		width = 275;
		height = 314;
		
		iconType = WindowIconType.Quiz;
		titleAlign = WindowTitleAlign.Center;
		windowType = WindowType.Quiz;
		
		closable = false;
	}
	
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void  Initialize()
	{
		// Textures are loaded only on first initialization; language and skin changes reload them
		// through their own handlers.
		if (!initialized)
		{
			LoadButtonTextures();
		}
		
		base.Initialize();
	}
	
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public override void  ResetWindow()
	{   
		ClearQuestion();
		ClearAnswers();
		ResetCorrectAnswer();
		ResetScores();
		
		SetButtonState(QuizButtonState.None);
		
		heightUpdated = false;
		textsUpdated = false;
		questionUpdated = false;
		answersUpdated = false;
		questionEventUpdated = false;
		questionYearUpdated = false;
	}
	
	/// <summary>
	/// Raises the window size changed event.
	/// </summary>
	/// <param name='newWidth'>
	/// New width.
	/// </param>
	/// <param name='newHeight'>
	/// New height.
	/// </param>
	public override void  SetSize(int newWidth, int newHeight)
	{
		// Text layout depends only on width, so all cached conversions are invalidated when it
		// changes; a height-only change skips this so the height set from ContentQuiz does not
		// trigger another full rebuild.
		if (lastWidth != newWidth)
		{
			UpdateTexts();
			UpdateQuestion();
			UpdateAnswers();
			UpdateQuestionEvent();
			UpdateQuestionYear();
			UpdateHeight();
		}
		
		// Runs after the invalidation so lastWidth still holds the previous width during the
		// comparison above.
		base.SetSize(newWidth, newHeight);
	}
	
	/// <summary>
	/// Updates the height.
	/// </summary>
	public override void  UpdateHeight()
	{
		heightUpdated = false;
	}
	
	/// <summary>
	/// Updates the texts.
	/// </summary>
	public override void  UpdateTexts()
	{
		textsUpdated = false;
	}
	
	/// <summary>
	/// Clears the question.
	/// </summary>
	public override void  ClearQuestion()
	{
		question = String.Empty;
		rawQuestion = String.Empty;
	}
	
	/// <summary>
	/// Sets the question.
	/// </summary>
	/// <param name='s'>
	/// String.
	/// </param>
	public override void  SetQuestion(String s)
	{
		ClearQuestion();
		
		question = s;
		rawQuestion = s;

		UpdateQuestion();
		
		readContent = true;
	}
	
	/// <summary>
	/// Updates the question.
	/// </summary>
	public override void  UpdateQuestion()
	{		
		// Right-to-left text cannot be converted here because the conversion needs the drawing
		// width and style, so the flag is cleared and ContentQuiz converts it on the next draw.
		// Left-to-right text needs no conversion and is marked ready at once.
		if (kService.data.IsRightToLeft())
		{
			questionUpdated = false;
		}
		else
		{
			UpdateHeight();
			questionUpdated = true;
		}
	}
	
	/// <summary>
	/// Reads the content.
	/// </summary>
	public override void  ReadContent()
	{
		String speechText = rawQuestion + " " + rawQuestionEvent;
		
		// Compares with the last spoken text so repeated calls for the same question do not
		// restart the speech.
		if(lastSpeechText != speechText) {	
			if (speechText != null && speechText.Trim() != String.Empty)
				k.textToSpeech.GetSpeechByType(speechText, "WindowQuiz");
		
			lastSpeechText = speechText;
		}
	}
	
	/// <summary>
	/// Sets the question event.
	/// </summary>
	/// <param name='header'>
	/// Header.
	/// </param>
	/// <param name='text'>
	/// Text.
	/// </param>	
	public override void  SetQuestionEvent(String header, String text)
	{
		// The event text is wrapped in newlines so it gets blank space above and below inside its
		// label; the same wrapped string is the raw copy that right-to-left conversion and speech
		// use.
		questionEvent = "\n" + text + "\n";
		rawQuestionEvent = "\n" + text + "\n";
		
		questionEventHeader = header;
		rawQuestionEventHeader = header;
		
		UpdateQuestionEvent();
	}
	
	/// <summary>
	/// Sets the question year.
	/// </summary>
	/// <param name='header'>
	/// Header.
	/// </param>
	/// <param name='text'>
	/// Text.
	/// </param>
	public override void  SetQuestionYear(String header, String text)
	{
		questionYear = "\n" + text + "\n";
		rawQuestionYear = "\n" + text + "\n";
		
		questionYearHeader = header;
		rawQuestionYearHeader = header;
		
		UpdateQuestionYear();
		
		// An unknown year, a bare question mark, is not spoken.
		if (!kUtils.StringsEqual(text, "?")) 
			k.textToSpeech.GetSpeechByType(rawQuestionYear, "WindowQuiz");
	}
	
	/// <summary>
	/// Updates the question event.
	/// </summary>
	public override void  UpdateQuestionEvent()
	{
		// Same split as UpdateQuestion: right-to-left event text waits for ContentQuiz to convert
		// it with the current width.
		if (kService.data.IsRightToLeft())
		{
			questionEventUpdated = false;
		}
		else
		{
			UpdateHeight();
			questionEventUpdated = true;
		}
	}
	
	/// <summary>
	/// Updates the question year.
	/// </summary>
	public override void  UpdateQuestionYear()
	{
		// Same split as UpdateQuestion for the year text.
		if (kService.data.IsRightToLeft())
		{
			questionYearUpdated = false;
		}
		else
		{
			UpdateHeight();
			questionYearUpdated = true;
		}
	}
	
	/// <summary>
	/// Clears the answers.
	/// </summary>
	public override void  ClearAnswers()
	{
		answers = new String[] {};
		rawAnswers = new String[] {};
		
		clickedAnswer = -1;
		correctAnswer = -1;
		
		UpdateHeight();
	}
	
	/// <summary>
	/// Sets the answers.
	/// </summary>
	/// <param name='s'>
	/// S.
	/// </param>
	public override void  SetAnswers(String[] s)
	{
		ClearAnswers();
		
		// answers is cloned so the right-to-left conversion can rewrite it without touching
		// rawAnswers, but rawAnswers keeps the caller's array itself, so a later shuffle reorders
		// the caller's array too. A null input leaves both arrays null and later Length reads
		// would fail.
		answers = s != null ? (String[]) s.Clone() : null;
		rawAnswers = s;
		
		UpdateAnswers();
	}
	
	/// <summary>
	/// Adds an answer.
	/// </summary>
	/// <param name='s'>
	/// String.
	/// </param>
	public override void  AddAnswer(String s)
	{
		if (!kUtils.StringEmpty(s))
		{
			// Both arrays grow together so index i still refers to the same answer in answers and
			// rawAnswers; empty strings are dropped, but the flags below are reset either way.
			answers = answers.Concat(new String[] {s}).ToArray();
			rawAnswers = rawAnswers.Concat(new String[] {s}).ToArray();
		}
		
		UpdateAnswers();
	}
	
	/// <summary>
	/// Updates the answers.
	/// </summary>
	public override void  UpdateAnswers()
	{
		// Same split as UpdateQuestion; in right-to-left mode ContentQuiz rebuilds answers from
		// rawAnswers once the widest answer is known.
		if (kService.data.IsRightToLeft())
		{
			answersUpdated = false;
		}
		else
		{
			UpdateHeight();
			answersUpdated = true;
		}
	}
	
	/// <summary>
	/// Shuffles the answers.
	/// </summary>
	/// <param name='count'>
	/// Number of time.
	/// </param>
	public override void  ShuffleAnswers(int count)
	{
		String tempAnswer = String.Empty;
		String tempRawAnswer = String.Empty;
		
		for (var i = 0; i < count; i++)
		{
			// Both indices are drawn independently, so a pass that draws the same index twice does
			// nothing; count is a number of attempted swaps, not guaranteed swaps. An empty answer
			// list makes Range(0, 0) return 0 and the indexing below would fail, so callers need
			// at least one answer when count is positive.
			int randFirst = UnityEngine.Random.Range(0, rawAnswers.Length);
			int randSecond = UnityEngine.Random.Range(0, rawAnswers.Length);
			
			if (randFirst != randSecond)
			{			
				tempAnswer = answers[randFirst];
				answers[randFirst] = answers[randSecond];
				answers[randSecond] = tempAnswer;
				
				tempRawAnswer = rawAnswers[randFirst];
				rawAnswers[randFirst] = rawAnswers[randSecond];
				rawAnswers[randSecond] = tempRawAnswer;
				
				// The correct index must follow its answer through every swap, otherwise the
				// marked answer would point at a different text after shuffling. Both arrays are
				// swapped at the same pair so displayed and raw answers stay aligned.
				if (correctAnswer == randFirst)
					correctAnswer = randSecond;
				else if (correctAnswer == randSecond)
					correctAnswer = randFirst;
			}
		}
	}
	
	/// <summary>
	/// Gets number of answers.
	/// </summary>
	/// <returns>
	/// Number.
	/// </returns>
	public override int  GetAnswersCount()
	{
		return rawAnswers.Length;
	}
	
	/// <summary>
	/// Clears the correct answer.
	/// </summary>
	public override void  ResetCorrectAnswer()
	{
		SetCorrectAnswer(-1);
	}
	
	/// <summary>
	/// Sets the correct answer.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public override void  SetCorrectAnswer(int index)
	{
		correctAnswer = index;
		clickedAnswer = -1;
	}
	
	/// <summary>
	/// Gets the correct answer.
	/// </summary>
	/// <returns>
	/// Integer.
	/// </returns>
	public override int  GetCorrectAnswer()
	{
		return correctAnswer;
	}
	
	/// <summary>
	/// Determines whether this instance has correct answer.
	/// </summary>
	/// <returns>
	/// Boolean.
	/// </returns>
	public override bool  HasCorrectAnswer()
	{
		return correctAnswer > -1;
	}
	
	/// <summary>
	/// Gets the clicked answer.
	/// </summary>
	/// <returns>
	/// Integer.
	/// </returns>
	public override int  GetClickedAnswer()
	{
		return clickedAnswer;
	}
	
	/// <summary>
	/// Determines whether this instance has clicked answer.
	/// </summary>
	/// <returns>
	/// Boolean.
	/// </returns>
	public override bool  HasClickedAnswer()
	{
		return clickedAnswer > -1;
	}
	
	/// <summary>
	/// Sets the scores.
	/// </summary>
	/// <param name='_scoreCorrect'>
	/// Score correct.
	/// </param>
	/// <param name='_scoreWrong'>
	/// Score wrong.
	/// </param>
	/// <param name='_currentQuestion'>
	/// Current question.
	/// </param>
	/// <param name='_maxQuestion'>
	/// Max question.
	/// </param>
	public override void  SetScores(int _scoreCorrect, int _scoreWrong, int _currentQuestion, int _maxQuestion)
	{
		SetScores(_scoreCorrect, _scoreWrong, _currentQuestion, _maxQuestion, true);
	}
	
	/// <summary>
	/// Sets the scores.
	/// </summary>
	/// <param name='_scoreCorrect'>
	/// Score correct.
	/// </param>
	/// <param name='_scoreWrong'>
	/// Score wrong.
	/// </param>
	/// <param name='_currentQuestion'>
	/// Current question.
	/// </param>
	/// <param name='_maxQuestion'>
	/// Max question.
	/// </param>
	public override void  SetScores(int _scoreCorrect, int _scoreWrong, int _currentQuestion, int _maxQuestion, bool showTextures)
	{
		scoreCorrect = _scoreCorrect;
		scoreWrong = _scoreWrong;
		currentQuestion = _currentQuestion;
		maxQuestion = _maxQuestion;
		
		// The image is cleared first so a score below 80 shows none.
		base.SetTextures(null);
		
		SetTexturesVisible(false);
		
		if (showTextures)
		{
			var texture = default(Texture2D);
		
			var scorePercent = GetScorePercent(scoreCorrect, scoreWrong);
		
			// A perfect score picks from the excellent images and 80 or more from the right
			// images. Example: 4 of 5 is 80 and shows a right image.
			if (scorePercent == 100)
			{
				texture = GetRandomTexture(imagesExcellent);
				base.SetTextures(texture);
				SetTexturesVisible(true);
			}
			else if (scorePercent >= 80)
			{
				texture = GetRandomTexture(imagesRight);
				base.SetTextures(texture);
				SetTexturesVisible(true);
			}		
		}	
	}
	
	/// <summary>
	/// Resets the scores.
	/// </summary>
	public override void  ResetScores()
	{
		SetScores(0, 0, 0, 0);
	}
	
	/// <summary>
	/// Sets the state of the button.
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	public override void  SetButtonState(QuizButtonState state)
	{
		buttonState = state;
	}
	
	/// <summary>
	/// Gets the state of the button.
	/// </summary>
	/// <returns>
	/// State.
	/// </returns>
	public override QuizButtonState GetButtonState()
	{
		return buttonState;
	}
	
	/// <summary>
	/// Sets the buttons enabled.
	/// </summary>
	/// <param name='_enabled'>
	/// Enabled.
	/// </param>
	public override void  SetButtonsEnabled(bool _enabled)   
	{
		buttonsEnabled = _enabled;
	}
	
	/// <summary>
	/// Gets the buttons enabled.
	/// </summary>
	/// <returns>
	/// Boolean.
	/// </returns>
	public override bool  GetButtonsEnabled()
	{
		return buttonsEnabled;
	}
	
	/// <summary>
	/// Sets the textures visible.
	/// </summary>
	/// <param name='visible'>
	/// Visible.
	/// </param>
	public override void  SetTexturesVisible(bool visible)
	{
		texturesVisible = visible;
	}
	
	/// <summary>
	/// Gets the textures Visible.
	/// </summary>
	/// <returns>
	/// Boolean.
	/// </returns>
	public override bool  GetTexturesVisible()
	{
		return texturesVisible;
	}
	
	/// <summary>
	/// Content the specified rect and isRTL.
	/// </summary>
	/// <param name='rect'>
	/// Rect.
	/// </param>
	/// <param name='isRTL'>
	/// Is RTL.
	/// </param>
	protected override void  Content(Rect rect, bool isRTL, Event @event)
	{
		// Cleared every draw so the window height is recomputed from the content measured in this
		// frame.
		heightUpdated = false;
		
		if (buttonState == QuizButtonState.Evaluate)
			ContentEvaluate(rect, isRTL, @event);
		else
		{
			ContentQuiz(rect, isRTL, @event);
						
			// The question is spoken once after it is set, not on every repaint.
			if (readContent)
			{
				ReadContent();
				readContent = false;
			}
		}
	}
	
	/// <summary>
	/// Contents the evaluate.
	/// </summary>
	/// <param name='rect'>
	/// Rect.
	/// </param>
	/// <param name='isRTL'>
	/// Is RTL.
	/// </param>
	protected override void  ContentEvaluate(Rect rect, bool isRTL, Event @event)
	{
		// Get Texts
		
		if (!textsUpdated)
		{
			GetWindowTitle();
			GetWindowTexts();
			
			// Spoken only when texts are refreshed, so the rating is announced once per entry to
			// the evaluation screen rather than each frame.
			k.textToSpeech.GetSpeechByType(GetRawEvaluationText(GetScorePercent(scoreCorrect, scoreWrong)), "WindowQuiz");
			textsUpdated = true;
		}
		
    	// Height
		
		var contentHeight = 0;
		
		var scorePercent = GetScorePercent(scoreCorrect, scoreWrong);
	    
	    GUIStyle evaluationLabel = GUI.skin.GetStyle("Label Bold");
		GUIStyle evaluationButton = GUI.skin.GetStyle("Evaluate Button Restart");
		GUIStyle labelFail = GUI.skin.GetStyle("Label Red Bold");
		GUIStyle separator = GUI.skin.GetStyle("Evaluate Separator");
		GUIStyle evaluationIcon = GUI.skin.GetStyle("Text Game Evaluation Icon");
	
	
		GUILayout.BeginVertical();
		
		    GUILayout.BeginHorizontal(); // first            
	   		
        // Without an evaluation image the gaps above and below the rating text grow from 25 to 50
        // so the screen keeps a similar height.
        Texture2D texture = textureEvaluation;
        
		if (texture)
		{
			GUILayout.BeginVertical();
			GUILayout.Space(25);
			contentHeight += 25;
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Box(new GUIContent(texture), evaluationIcon);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.EndVertical();
			
			contentHeight += (int) evaluationIcon.fixedHeight;
		}
		
            GUILayout.EndHorizontal();
            
            GUILayout.Space(!texture ? 50 : 25);  
            contentHeight += (!texture ? 50 : 25);
                       
            GUILayout.BeginHorizontal(); // second

            GUILayout.FlexibleSpace();
            
            GUILayout.Label(GetEvaluationText(scorePercent), scorePercent < 80 ? "Label Red Bold" : "Label Green Bold");            
                       
            // Measured with the plain bold style while drawn with the red or green one, so those
            // styles need matching fonts for the height to fit; the margins added come from the
            // red style.
            int labelHeight = (int) evaluationLabel.CalcHeight(new GUIContent(GetEvaluationText(scorePercent)), rect.width);
            contentHeight += labelHeight + labelFail.margin.top + labelFail.margin.bottom;		
            
            GUILayout.FlexibleSpace();
            
            GUILayout.EndHorizontal();
            
            GUILayout.Space(!texture ? 50 : 25);
            contentHeight += (!texture ? 50 : 25);
            
            GUILayout.Box(String.Empty, separator);
            
            contentHeight += (int) (separator.fixedHeight + separator.margin.top + separator.margin.bottom);
            
            if (GUILayout.Button(texts["restartButton"], "Evaluate Button Restart"))
                DoRestartClick();
            
            contentHeight += (int) evaluationButton.fixedHeight;
            
		GUILayout.EndVertical();
		
		// height
		
		if (!heightUpdated)
		{
			// The window height is the header and footer plus content padding plus the measured
			// content, with 4 extra pixels. Example: header 30, footer 40, padding 10 and 10,
			// content 200 gives 294.
			var height = (int) (headerStyle.fixedHeight + footerStyle.fixedHeight + contentStyle.padding.top + contentStyle.padding.bottom + contentHeight + 4);
			SetSize(width, height);
			heightUpdated = true;
		}
	}
	
	/// <summary>
	/// Contents the quiz.
	/// </summary>
	/// <param name='rect'>
	/// Rect.
	/// </param>
	/// <param name='isRTL'>
	/// Is RTL.
	/// </param>
	protected override void  ContentQuiz(Rect rect, bool isRTL, Event @event)
	{
		// Get Texts
		
		if (!textsUpdated)
		{
			GetWindowTitle();
			textsUpdated = true;
		}
		
		var isLatin = kService.data.IsLatin();
		
		var buttonStyle = GUI.skin.GetStyle("Quiz Game Button");
		var letterStyle = GUI.skin.GetStyle("Quiz Game Letter Normal");
		var questionStyle = GUI.skin.GetStyle("Quiz Game Question Label");
		var answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Normal");
		var separatorStyle = GUI.skin.GetStyle("Quiz Game Button Separator");
		
		// A copied style so the alignment, margin and padding changes below do not alter the
		// shared skin style.
		GUIStyle headerStyleEvent = new GUIStyle(GUI.skin.GetStyle("label"));
		headerStyleEvent.normal.background = kService.skinManager.GetCurrentGUISkin().GetStyle("Text Game Button Selected").normal.background;
		headerStyleEvent.alignment = TextAnchor.MiddleCenter;
		headerStyleEvent.margin = new RectOffset(0, 0, 0, 0);
		headerStyleEvent.padding = new RectOffset(0, 0, 0, 0);
			
		var questionStyleEvent = GUI.skin.GetStyle("Quiz Game Question Label");
		
		// This changes the shared skin style itself, so every later user of that separator style
		// also loses its margin and padding.
		separatorStyle.margin = new RectOffset(0, 0, 0, 0);
		separatorStyle.padding = new RectOffset(0, 0, 0, 0);
		
    	int contentHeight = 0;
    	
    	int stringHeight = 0;
    	
    	// Question Event
    	
		if (!questionEventUpdated) 
		{
			if (isRTL) 
			{
				questionEventHeader = kConverter.TextToRTL(rawQuestionEventHeader, rect.width, headerStyleEvent);
				questionEvent = kConverter.TextToRTL(rawQuestionEvent, rect.width, questionStyle);
				UpdateHeight();
				questionEventUpdated = true;    			
			}
		}
		
		// Question Year
				
		if (!questionYearUpdated) 
		{
			if (isRTL) 
			{
				questionYearHeader = kConverter.TextToRTL(rawQuestionYearHeader, rect.width, headerStyleEvent);
				questionYear = kConverter.TextToRTL(rawQuestionYear, rect.width, questionStyle);
				UpdateHeight();
				questionYearUpdated = true;    			
			}
		}
		
		// Question
		
		if (!questionUpdated) 
		{
			if (isRTL) 
			{
				question = kConverter.TextToRTL(rawQuestion, rect.width, questionStyle);
				UpdateHeight();
				questionUpdated = true;    			
			}
		}
		
		contentHeight += questionStyle.margin.top;
		
		int questionLabelHeight = (int) questionStyle.CalcHeight(new GUIContent(question), rect.width);
		
		GUI.Label(new Rect(0, contentHeight, rect.width, questionLabelHeight), question, questionStyle);
		
		contentHeight += questionLabelHeight + questionStyle.margin.bottom;
		
		if (!kUtils.StringEmpty(questionEvent))
		{
			// Separator
		
			GUI.Box(new Rect(0, contentHeight, rect.width, separatorStyle.fixedHeight), String.Empty, separatorStyle);		
			contentHeight += (int) separatorStyle.fixedHeight;
		
			// Header
		
			stringHeight = (int) Mathf.Ceil(headerStyleEvent.CalcHeight(new GUIContent(questionEventHeader), rect.width) + (textPadding * kGlobals.skinSize));	
		
			GUI.Label(new Rect(0, contentHeight, rect.width, stringHeight), questionEventHeader, headerStyleEvent);
		
			contentHeight += stringHeight;
		
			// Separator
		
			GUI.Box(new Rect(0, contentHeight, rect.width, separatorStyle.fixedHeight), String.Empty, separatorStyle);
			contentHeight += (int) separatorStyle.fixedHeight;
		
			// String
		
			stringHeight = (int) questionStyleEvent.CalcHeight(new GUIContent(questionEvent), rect.width);
		
			GUI.Label(new Rect(0, contentHeight, rect.width, stringHeight), questionEvent, questionStyleEvent);
		
			contentHeight += stringHeight;
		}
		
		if (!kUtils.StringEmpty(questionYear))
		{
			// Separator
		
			GUI.Box(new Rect(0, contentHeight, rect.width, separatorStyle.fixedHeight), String.Empty, separatorStyle);		
			contentHeight += (int) separatorStyle.fixedHeight;
		
			// Header
		
			stringHeight = (int) Mathf.Ceil(headerStyleEvent.CalcHeight(new GUIContent(questionYearHeader), rect.width) + (textPadding * kGlobals.skinSize));	
		
			GUI.Label(new Rect(0, contentHeight, rect.width, stringHeight), questionYearHeader, headerStyleEvent);
		
			contentHeight += stringHeight;
		
			// Separator
		
			GUI.Box(new Rect(0, contentHeight, rect.width, separatorStyle.fixedHeight), String.Empty, separatorStyle);
			contentHeight += (int) separatorStyle.fixedHeight;
		
			// String
		
			stringHeight = (int) questionStyleEvent.CalcHeight(new GUIContent(questionYear), rect.width);
		
			GUI.Label(new Rect(0, contentHeight, rect.width, stringHeight), questionYear, questionStyleEvent);
		
			contentHeight += stringHeight;
		}
		
		// Get width
		
		int buttonMaxWidth = 0;
		
		int letterStyleWidth = (int) (letterStyle.fixedWidth + letterStyle.margin.left + letterStyle.margin.right);
		
		// The widest answer decides one common label width so all answers line up in a centered
		// column; each width is capped at the space left after the letter box.
		for (var i = 0; i < rawAnswers.Length; i++)
		{
		    var answerWidth = rect.width - letterStyleWidth;
		    // Widths are measured on converted text so right-to-left answers are sized as they
		    // will be drawn.
		    var text = !isRTL ? rawAnswers[i] : kConverter.TextToRTL(rawAnswers[i]);
		    var size = answerStyle.CalcSize(new GUIContent(text));
		
		    if (size.x <= answerWidth)
				answerWidth = size.x;
		
		    if ((int) answerWidth > buttonMaxWidth)
				buttonMaxWidth = (int) (answerWidth);
		}
		
		if (!answersUpdated) 
		{
			if (isRTL) 
			{
				// Rebuilt from rawAnswers so repeated conversions never work on already converted
				// text.
				answers = new String[] {};
				
				for (int i = 0; i < rawAnswers.Length; i++)
				{
					answers = answers.Concat(new String[] {kConverter.TextToRTL(rawAnswers[i], buttonMaxWidth, answerStyle)}).ToArray();
				}
			
				UpdateHeight();
							
				answersUpdated = true;
			}
		}
		
		// The column starts where the letters plus the widest answer are centered. Example: width
		// 275, answers 150, letter box 30 gives 275/2 - 75 + 15 = 77.5 for left-to-right;
		// right-to-left mirrors from the right edge.
		var xPoints = !isRTL ? (rect.width / 2) - (buttonMaxWidth / 2) + (letterStyleWidth / 2) : (rect.width / 2) + (buttonMaxWidth / 2) + (letterStyleWidth / 2);
		
		for (var i = 0; i < answers.Length; i++)
		{	
			// Colors appear only after both a click and a known correct answer exist; before that
			// the normal styles from the previous answer carry over. Styles set here stay in
			// effect for the following answers in this loop.
			if (clickedAnswer > -1 && correctAnswer > -1)
				if (i == clickedAnswer && i != correctAnswer)
				{
					letterStyle = GUI.skin.GetStyle("Quiz Game Letter Wrong");
					answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Wrong");
				}
				else if (i == correctAnswer)
				{
					letterStyle = GUI.skin.GetStyle("Quiz Game Letter Correct");
					answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Correct");
				}
				else
				{
					letterStyle = GUI.skin.GetStyle("Quiz Game Letter Normal");
					answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Normal");		
				}
			
			// Calculate button height
			
			int labelHeight = (int) buttonStyle.fixedHeight;
			
			// A button is at least the fixed button height and grows to fit wrapped answer text,
			// plus vertical margins.
			int labelResult = (int) answerStyle.CalcHeight(new GUIContent(answers[i]), buttonMaxWidth);
			
			if (labelResult > labelHeight)
				labelHeight = labelResult;
			
			labelHeight += buttonStyle.margin.top + buttonStyle.margin.bottom;
			
			Rect buttonRect = new Rect(0, contentHeight, rect.width, labelHeight);
			
			// Clicks are taken only while enabled and before any answer is picked, so one question
			// accepts a single choice.
			if (buttonsEnabled && clickedAnswer < 0)
				if (GUI.Button(buttonRect, String.Empty, GUIStyle.none))
					DoAnswerClick(i);

			// Label
			float labelX = 0f;
			
			if (isRTL)
				labelX = xPoints - buttonMaxWidth - letterStyleWidth;
			else
				labelX = xPoints;
				
			Rect labelRect = new Rect(labelX, contentHeight, buttonMaxWidth, labelHeight);
			
			GUI.Label(labelRect, answers[i], answerStyle);
		
			 // Seznam - pismeno
			var letterText = !isLatin ? kConverter.TextToRTL(String.Empty + (i + 1)) : String.Empty + kConstants.QUIZ_ABC_LETTERS[i];		
			float letterX = 0f;
			
			if (isRTL)
				letterX = (xPoints - letterStyleWidth) + letterStyle.margin.left;
			else
				letterX = xPoints - letterStyleWidth;
			
			// The letter box is centered vertically on its answer row whatever the row height.
			Rect letterRect = new Rect(letterX, contentHeight + ((labelHeight / 2) - (letterStyle.fixedHeight / 2)), letterStyle.fixedWidth, letterStyle.fixedHeight);
			GUI.Label(letterRect, letterText, letterStyle);
			
			contentHeight += labelHeight;
			
			// Separators go only between answers, not after the last one.
			if (i < answers.Length - 1)
			{
				Rect separatorRect = new Rect(0, contentHeight, rect.width, separatorStyle.fixedHeight);
				GUI.Box(separatorRect, String.Empty, separatorStyle);

				contentHeight += (int) separatorStyle.fixedHeight;
			}
		}
		
		// height
		
		if (!heightUpdated)
		{
			// Same height rule as the evaluation screen.
			var height = (int) (headerStyle.fixedHeight + footerStyle.fixedHeight + contentStyle.padding.top + contentStyle.padding.bottom + contentHeight + 4);
			SetSize(width, height);
			heightUpdated = true;
		}
	}
	
	/// <summary>
	/// Footer the specified rect and isRTL.
	/// </summary>
	/// <param name='rect'>
	/// Rect.
	/// </param>
	/// <param name='isRTL'>
	/// Is RTL.
	/// </param>
	protected override void  Footer(Rect rect, bool isRTL, Event @event)
	{
		base.Footer(rect, isRTL, @event);
		
		GUIStyle labelTexStyle = GUI.skin.GetStyle("Quiz Game Score Label");
		
		GUILayout.BeginArea(rect);
		
		GUILayout.BeginHorizontal();
		
		// State Button
		
		GUIStyle stateStyle = GUI.skin.GetStyle("Quiz State Button");
		
		Texture2D texture = null;
		
		// In right-to-left mode the state button comes first in the row so it appears on the left,
		// mirroring the left-to-right order.
		if (isRTL)
		{
			texture = GetButtonTexture(buttonState);
			
			if (GUILayout.Button(new GUIContent( texture ), "Quiz State Button"))
			{
				if (buttonState == QuizButtonState.Next)
					DoNextClick();
				else if (buttonState == QuizButtonState.Evaluate)
					DoRestartClick();
			}
			
			// Separator
			
			GUILayout.Box(String.Empty, "Quiz State Button Separator");
		}
		
    	// Score Icon
    	// Score Text
		
		GUILayout.BeginVertical();
      	
      	GUILayout.FlexibleSpace();
      	
        GUILayout.BeginHorizontal();
            	
        if (isRTL)
        {
			GUILayout.FlexibleSpace();
	            
            // Numbers are converted for right-to-left display only when data is loaded; the
            // question counter shows currentQuestion plus one because currentQuestion starts at
            // zero.
            GUILayout.Label(k.data == null ? (currentQuestion + 1) + "/" + maxQuestion : kConverter.TextToRTL((currentQuestion + 1) + "") + "/" + kConverter.TextToRTL(maxQuestion + ""), labelTexStyle);
			GUILayout.Box(String.Empty, "Quiz Game Score Icon All");
			
			GUILayout.FlexibleSpace();
	            
	        GUILayout.Label(k.data == null ? scoreCorrect.ToString() : kConverter.TextToRTL(scoreCorrect + ""), labelTexStyle);
	        GUILayout.Box(String.Empty, "Quiz Game Score Icon Correct");
		    
			GUILayout.FlexibleSpace();
		    
	        GUILayout.Label(k.data == null ? scoreWrong.ToString() : kConverter.TextToRTL(scoreWrong + ""), labelTexStyle);
			GUILayout.Box(String.Empty, "Quiz Game Score Icon Wrong");             
        
			GUILayout.FlexibleSpace();
		} 
		else 
		{
			
			GUILayout.FlexibleSpace();
		            
	        GUILayout.Box(String.Empty, "Quiz Game Score Icon All");
	        GUILayout.Label((currentQuestion + 1) + "/" + maxQuestion, labelTexStyle);
            
            GUILayout.FlexibleSpace();
            
            GUILayout.Box(String.Empty, "Quiz Game Score Icon Correct");
	        GUILayout.Label(scoreCorrect.ToString(), labelTexStyle);
	        
	        GUILayout.FlexibleSpace();
	        
	        GUILayout.Box(String.Empty, "Quiz Game Score Icon Wrong");
		    GUILayout.Label(scoreWrong.ToString(), labelTexStyle);

			GUILayout.FlexibleSpace();
			
		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndVertical();
		
		// Separator
		// State Button
		
		if (!isRTL )
		{
			GUILayout.Box(String.Empty, "Quiz State Button Separator");
			
			texture = GetButtonTexture(buttonState);
			
			if (GUILayout.Button(new GUIContent( texture ), "Quiz State Button"))
			{
				if (buttonState == QuizButtonState.Next)
					DoNextClick();
				else if (buttonState == QuizButtonState.Evaluate)
					DoRestartClick();
			}
		}		
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Loads the button textures.
	/// </summary>
	protected override void  LoadButtonTextures()
	{
		var prefix = String.Empty;
		var rtlPostfix = String.Empty;
		
		SkinStruct asset = kSkinManager.skin;
		
		// Any failure while loading leaves the textures that were already assigned and is silently
		// ignored.
		try
		{				
			if (kService.skinManager.developmentSkin)
			{
				if (kService.data.IsRightToLeft())
				{
					// Right-to-left skins use separate button images whose names end in " RTL".
					rtlPostfix = " RTL";
					
					prefix = kConstants.SKIN_GUI_MISC + "/" + kService.skinManager.developmentSkinPrefix + kConstants.QUIZ_BUTTON_TEXTURE_PREFIX;
		        	textureCorrect = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_CORRECT + rtlPostfix) as Texture2D;
		        	textureNext = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_NEXT + rtlPostfix) as Texture2D;
		        	textureWaiting = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_WAITING + rtlPostfix) as Texture2D;
		        	textureWrong = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_WRONG + rtlPostfix) as Texture2D;
		        	textureRestart = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_RESTART + rtlPostfix) as Texture2D;
				}
				else
				{
					prefix = kConstants.SKIN_GUI_MISC + "/" + kService.skinManager.developmentSkinPrefix + kConstants.QUIZ_BUTTON_TEXTURE_PREFIX;
		        	textureCorrect = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_CORRECT) as Texture2D;
		        	textureNext = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_NEXT) as Texture2D;
		        	textureWaiting = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_WAITING) as Texture2D;
		        	textureWrong = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_WRONG) as Texture2D;
		        	textureRestart = Resources.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_RESTART) as Texture2D;
				}
			}
			else
			{
				if (kService.data.IsRightToLeft())
				{
					rtlPostfix = " RTL";
					
					prefix = asset.prefix + kConstants.QUIZ_BUTTON_TEXTURE_PREFIX;
		            textureCorrect = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_CORRECT + rtlPostfix, typeof(Texture2D)) as Texture2D;
		            textureNext = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_NEXT + rtlPostfix, typeof(Texture2D)) as Texture2D;
		            textureWaiting = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_WAITING + rtlPostfix, typeof(Texture2D)) as Texture2D;
		            textureWrong = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_WRONG + rtlPostfix, typeof(Texture2D)) as Texture2D;
		            textureRestart = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_RESTART + rtlPostfix, typeof(Texture2D)) as Texture2D;
				}
				else
				{
					prefix = asset.prefix + kConstants.QUIZ_BUTTON_TEXTURE_PREFIX;
		            textureCorrect = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_CORRECT, typeof(Texture2D)) as Texture2D;
		            textureNext = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_NEXT, typeof(Texture2D)) as Texture2D;
		            textureWaiting = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_WAITING, typeof(Texture2D)) as Texture2D;
		            textureWrong = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_WRONG, typeof(Texture2D)) as Texture2D;
		            textureRestart = asset.assetBundle.Load(prefix + " " + kConstants.QUIZ_BUTTON_TEXTURE_RESTART, typeof(Texture2D)) as Texture2D;
				}
			}
		}
		catch (Exception) 
		{
			
		}
	}
	
	/// <summary>
	/// Gets the title.
	/// </summary>
	protected override void  GetWindowTitle()
	{
		// load title
		
		title = kConstants.STRING_TRIPLE_DOTS;
		
		// The title stays as triple dots when the language data lacks this window's entry or
		// reading it fails.
		if (kJson.JsonContainsKey(kData.language.service, "windows/" + windowDataType))
		{
			try
			{
    			// texts
				
				title = kJson.JsonToString(kData.language.service["windows"][windowDataType]["title"]);					
				
				if (kService.data.IsRightToLeft())
					title = kConverter.TextToRTL(title);
			}
			catch (Exception)
			{
				Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_SERVICE_LANG);
			}
		}
	}
	
	/// <summary>
	/// Gets the state texture.
	/// </summary>
	/// <returns>
	/// Texture.
	/// </returns>
	/// <param name='state'>
	/// State.
	/// </param>
	protected override Texture2D GetButtonTexture(QuizButtonState state)
	{
		var texture = default(Texture2D);
		
		switch (state)
		{
    		case QuizButtonState.Correct:
				texture = textureCorrect;
				break;
			
			case QuizButtonState.Next:
				texture = textureNext;
				break;
			
			case QuizButtonState.Evaluate:
				texture = textureRestart;
				break;
				
			case QuizButtonState.Waiting:
				texture = textureWaiting;
				break;
				
			case QuizButtonState.Wrong:
				texture = textureWrong;
				break;
		}
		
		return texture;
	}
	
	/// <summary>
	/// Gets the random texture.
	/// </summary>
	/// <returns>
	/// The random texture.
	/// </returns>
	/// <param name='fromArray'>
	/// From array.
	/// </param>
	protected override Texture2D GetRandomTexture(Texture2D[] fromArray)
	{
		var texture = default(Texture2D);
	
		// Returns null for a null or empty array so callers can pass unset image lists.
		if (fromArray != null && fromArray.Length > 0)
			texture = fromArray[UnityEngine.Random.Range(0, fromArray.Length)];	
			
		return texture;
	}
	
	/// <summary>
	/// Gets the score percent.
	/// </summary>
	/// <returns>
	/// The score percent.
	/// </returns>
	/// <param name='_scoreCorrect'>
	/// Score correct.
	/// </param>
	/// <param name='_scoreWrong'>
	/// Score wrong.
	/// </param>
	protected override int GetScorePercent(int _scoreCorrect, int _scoreWrong)
	{
		var scorePercent = 0;
					
		if ((_scoreCorrect + _scoreWrong) > 0)
			scorePercent = (int) Mathf.Ceil(100f / (_scoreCorrect + _scoreWrong) * (_scoreCorrect));
		else
			scorePercent = 0;
		
		// Guards against a result above 100 when the float product rounds up or a negative wrong
		// count inflates the ratio; the 100 and 80 thresholds elsewhere rely on this ceiling.
		if (scorePercent > 100)
			scorePercent = 100;
					
		return scorePercent;				
	}
	
	/// <summary>
	/// Gets the evaluation text.
	/// </summary>
	/// <returns>
	/// The evaluation text.
	/// </returns>
	/// <param name='scorePercent'>
	/// Score percent.
	/// </param>
	public override String GetEvaluationText(int scorePercent)
	{
		var text = String.Empty;
        
        // The rating bands are 100, 80 and up, 60, 40, 20, and below 20; each key must exist in
        // texts.
        if (scorePercent == 100)
            text = texts["evaluation_6"];
        else if (scorePercent >= 80)
            text = texts["evaluation_5"];
        else if (scorePercent >= 60)
            text = texts["evaluation_4"];
        else if (scorePercent >= 40)
            text = texts["evaluation_3"];
        else if (scorePercent >= 20)
            text = texts["evaluation_2"];
        else
            text = texts["evaluation_1"];
            
        return text;
	}
	
	/// <summary>
	/// Do the restart click.
	/// </summary>
	protected override void  DoRestartClick()
	{
		SetButtonState(QuizButtonState.None);
		kService.events.DoCustomEvent("OnEvaluateRestartClicked", new object[1]);
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	public override void  OnDisable()
	{
		textsUpdated = false;
		
		base.OnDisable();
	}
	
	/// <summary>
	/// Raises the language changed event.
	/// </summary>
	/// <param name='params'>
	/// Params.
	/// </param>
	public override void  OnLanguageChanged(object[] @params)
	{
		// A language change restarts the quiz so questions and answers are reloaded in the new
		// language.
		DoRestartClick();
		
		// Before initialization there is no layout or textures to refresh.
		if (initialized)
		{
			UpdateTexts();
			UpdateQuestion();
			UpdateAnswers();
			UpdateHeight();
			
			LoadButtonTextures();
		}
	}
	
	/// <summary>
	/// Raises the skin changed event.
	/// </summary>
	/// <param name='params'>
	/// Params.
	/// </param>
	public override void  OnSkinChanged(object[] @params)
	{
		if (initialized)
		{
			UpdateQuestion();
			UpdateAnswers();
			UpdateHeight();
			
			LoadButtonTextures();
		}
	}
}
