/*
 * Runs a quiz session on a MonoBehaviour. Questions come from one child of kData.language.dataXML,
 * chosen by xmlChildIndex; they are filtered, turned into QuizItems for the quiz window, and
 * served either in data order (test mode) or from a shuffled deck of LogicQuestionData. A session
 * is entered with DoEnterLogic, paused with DoBreakLogic, resumed with DoContinueLogic and left
 * with DoExitLogic. Answers arrive through DoRight or DoWrong, which score them, mark the question
 * and set answerRating. That rating goes to LogicControl.DoWhatNext from Update when there is no
 * Feedback, or from OnFeedbackDone when there is; camera switches asked for during a transition
 * are queued and replayed from Update.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base quiz logic class
/// </summary>
[Serializable]
public class Logic : MonoBehaviour
{
    /// <summary>
    /// Camera that ResetMainCamera switches to whenever a session is entered or continued; when
    /// unset, no switch is made.
    /// </summary>
    public kCameraControl mainCamera;
    /// <summary>
    /// Optional; when it is missing, Update hands the answer rating on directly instead of waiting
    /// for OnFeedbackDone.
    /// </summary>
    public Feedback feedback;
    /// <summary>
    /// Which child of kData.language.dataXML holds this logic's questions.
    /// </summary>
    public int xmlChildIndex;

    /// <summary>
    /// properties
    /// </summary>
    [HideInInspector]
    public LogicControl logicControl;


    /// <summary>
    /// members
    /// </summary>
    protected bool isActive;
    /// <summary>
    /// The data node whose children are the questions, after filtering; quiz items and question
    /// indexes are positions in its children array.
    /// </summary>
    protected XMLNode allNodes;
    protected XMLNode currentNode;

    protected bool gotNodes;
    /// <summary>
    /// Ids of questions already served. In test mode its length doubles as the cursor into
    /// allNodes.children; otherwise each id is the data index as a string.
    /// </summary>
    protected string[] hasGivenIds;
    protected bool started;
    protected bool dataLoaded;
    protected bool quizItemsSent; // flag for executing SendQuizItems at the first available Update call
    protected bool feedbackRunning;

    /// <summary>
    /// Pending means no answer is waiting to be handed on; DoRight/DoWrong set it and DoWhatNext
    /// puts it back to Pending.
    /// </summary>
    protected QuizRating answerRating;
    protected CameraLinkManager cameraLinkManager;
    protected QuizItem[] quizItems;
    /// <summary>
    /// Camera names waiting for the current camera transition to end; UpdatePendingCameraSwitch
    /// drains it from the front.
    /// </summary>
    protected PendingLogicCameraSwitchStruct[] pendingSwitchs;

    /// <summary>
    /// Shuffled deck: each entry's index points into allNodes.children, and its passed, failed and
    /// age fields drive question selection.
    /// </summary>
    protected LogicQuestionData[] randomQuestions;
    protected LogicQuestionData currentQuestionData;
    /// <summary>
    /// Counted since the last InitRandomQuestions; WalkBackOnFailedQuestions uses the failures and
    /// the renewal step uses the asked count.
    /// </summary>
    protected int failedQuestionCount;
    protected int askedQuestionCount;
    /// <summary>
    /// Slot in randomQuestions where the next search for an unpassed question begins.
    /// </summary>
    protected int randomQuestionIndex;
    protected bool randomQuestionsInitialized;

    /// <summary>
    /// Paired by position: walkBackIndexes[i] is swapped with walkForwardIndexes[i].
    /// </summary>
    protected int[] walkBackIndexes;
    protected int[] walkForwardIndexes;

    /// <summary>
    /// Every array starts empty so Length, Contains and Concat work before any data is loaded.
    /// </summary>
    public Logic()
    {
        // array initializations
        hasGivenIds = new string[0];
        answerRating = QuizRating.Pending;
        quizItems = new QuizItem[0];
        pendingSwitchs = new PendingLogicCameraSwitchStruct[0];
        randomQuestions = new LogicQuestionData[0];
        walkBackIndexes = new int[0];
        walkForwardIndexes = new int[0];
    }

    //
    // PUBLIC METHODS
    //
    // Unity

    public virtual void Awake () 
    {
        // get references
        cameraLinkManager = (CameraLinkManager) GameObject.FindObjectOfType(typeof(CameraLinkManager));
	}

    /// <summary>
    /// The Feedback gets this reference here and again in DoEnterLogic.
    /// </summary>
    public virtual void Start()
    {        
        // send reference to Feedback
        if (feedback) feedback.SetLogic(this);
    }
    
    // Setup

    /// <summary>
    /// Call this from LogicControl.Start() or Awake()
    /// </summary>
    public virtual void SetLogicControl(LogicControl _logicControl)
    {
        logicControl = _logicControl;
    }
    /// <summary>
    /// Clears the served ids, the current node, window and feedback state, then clears started so
    /// the next DoEnterLogic reads the questions again. randomQuestions and its counters are left
    /// as they are.
    /// </summary>
    public virtual void ResetLogicAtStart()
    {
        ResetLogic();
    }
    public virtual void ResetLogic()
    {
        ResetData();
        ResetWindows();
        ResetFeedback();
        started = false;
    }
    public virtual void ResetFeedback()
    {
        if (feedback)
        {
            feedback.StopFeedback();
            feedback.ResetFeedback();
        }
    }
    public virtual void ResetData()
    {
        hasGivenIds = new string[0];
        gotNodes = false;
        currentNode = null;
    }
    public virtual void ResetWindows()
    {        
    }

    // Variables
    public virtual bool HasObjectIdGiven(string id)
    {
        // Linear search; false for an empty list.
        bool result = false;
        for (int i = 0; i < hasGivenIds.Length; i++)
        {
            if (id == hasGivenIds[i])
            {
                result = true;
                break;
            }
        }

        return result;
    }
    public virtual void SetObjectIdToGiven(string id)
    {
        // Keeps ids unique, so a repeated id leaves the array and its length unchanged.
        if (!hasGivenIds.Contains(id))
        {
            hasGivenIds = hasGivenIds.Concat(new string[] { id }).ToArray();
        }
    }
    public virtual int TryParseInt(string s)
    {
        // Any parse failure, such as null, non-numeric text or overflow, gives 0 instead of an
        // exception.
        int result = 0;
        try
        {
            result = int.Parse(s);
        }
        catch (Exception)
        {
            result = 0;
        }

        return result;
    }
    public virtual bool IsIntInArray(int _int, UnityScript.Lang.Array _array)
    {
        bool result = false;
        for (int i = 0; i < _array.length; i++)
        {
            // object.Equals on boxed values matches only an element that is an int of equal value;
            // a long 3 or a string "3" does not match 3.
            if (Equals(_array[i], _int))
            {
                result = true;
                break;
            }
        }
        return result;
    }
    public virtual bool IsDataLoaded()
    {
        return dataLoaded;
    }
    public virtual bool IsStarted()
    {
        return started;
    }
    public virtual bool IsActive()
    {
        return isActive;
    }

    // Change status, get data and show GUI
    public virtual void DoEnterLogic(bool needReset)
    {
        // Runs before the reset and the question load. On first entry it builds the deck, reading
        // allNodes straight from the data if it is still null; on later entries it renews old
        // questions and moves failed ones forward.
        InitRandomQuestions();

        // reset logic data
        if (needReset) ResetLogic();
        // get data (again) if logic not started yet
        if (!started) DoGetQuestions();

        started = true;
        isActive = true;

        // logic-specific commands to start logic session go here
        DoGetCurrentQuestion();
        // The question must be picked before the subclass hook starts it.
        DoStartCurrentQuestion();

        ResetMainCamera();

        if (feedback) feedback.SetLogic(this);
    }
    public virtual void DoBreakLogic()
    {
        // Only the session flag is cleared, so DoContinueLogic can resume with the same deck and
        // served ids.
        if (feedback && feedback.IsActive()) feedback.StopFeedback();
        isActive = false;
    }
    public virtual void DoContinueLogic()
    {
        isActive = true;
        // No reset and no reload: selection carries on from randomQuestionIndex.
        DoGetCurrentQuestion();
        DoStartCurrentQuestion();

        ResetMainCamera();
    }
    public virtual void DoExitLogic(bool needReset)
    {
        isActive = false;
        if (needReset) ResetLogic();
    }
    public virtual void DoGetQuestions()
    {
        if (kData.language.dataXML != null)
        {
            XMLNode tmpNode = new XMLNode();

            allNodes = kData.language.dataXML.children[xmlChildIndex];
            for (int i = 0; i < allNodes.children.Length; i++)
            {
                // Keeps a child when it has no "kerdes" attribute, or when kUtils.StringEmpty does
                // not report that attribute as empty.
                if ((!allNodes.children[i].HasAttribute("kerdes")) || (allNodes.children[i].HasAttribute("kerdes") && !kUtils.StringEmpty(allNodes.children[i].attributes["kerdes"])))  //kerdes nelkuliek nem mehetnek be!
                {
                    tmpNode.children = tmpNode.children.Concat(new XMLNode[] { allNodes.children[i] }).ToArray();
                }
            }

            // The filtered list replaces the children of the node taken from the data, so
            // positions shift: with children [a, b(empty "kerdes"), c], the result is [a, c] and c
            // becomes index 1.
            allNodes.children = tmpNode.children;
        }
        else
        {
            Debug.LogWarning("(" + this.GetType() + ") No k.data.language.dataXML " );
            return;
        }

        // gotNodes is set only when at least one question survives the filter.
        if (allNodes.children.Length > 0)
            gotNodes = true;
        else
            Debug.LogWarning("(" + this.GetType() + ") XML children count is 0 in #" + xmlChildIndex);
    }
    /// <summary>
    /// Rebuilds allNodes the same way as DoGetQuestions, but also checks that xmlChildIndex exists.
    /// It then builds one QuizItem per child in the same order, so quizItems[i] matches
    /// allNodes.children[i]; GetCurrentQuizItem depends on that.
    /// </summary>
    protected virtual void SendQuizItems(bool updateButton)
    {
        quizItems = new QuizItem[0];
        
        if (kData.language.dataXML != null)
        {
            XMLNode tmpNode = new XMLNode();

            if (kData.language.dataXML.children.Length > xmlChildIndex)                
            {
                allNodes = kData.language.dataXML.children[xmlChildIndex];
                for (int i = 0; i < allNodes.children.Length; i++)
                {
                    if ((!allNodes.children[i].HasAttribute("kerdes")) || (allNodes.children[i].HasAttribute("kerdes") && !kUtils.StringEmpty(allNodes.children[i].attributes["kerdes"])))  //kerdes nelkuliek nem mehetnek be!
                    {
                        tmpNode.children = tmpNode.children.Concat(new XMLNode[] { allNodes.children[i] }).ToArray();
                    }
                }

                allNodes.children = tmpNode.children;
            }
            else
            {
                Debug.LogWarning("(" + this.GetType() + ") xmlChildIndex is larger than the number of children.");
                return;
            }
        }
        else
        {
            Debug.LogWarning("(" + this.GetType() + ") No k.data.language.dataXML ");
            return;
        }

        if (allNodes.children.Length > 0)
        {
            for (int i = 0; i < allNodes.children.Length; i++)
            {
                QuizItem quizItem = new QuizItem();
                if (allNodes.children[i].HasAttribute("kerdes"))
                {
                    quizItem.question = allNodes.children[i].attributes["kerdes"];
                }
                if (allNodes.children[i].HasAttribute("nolang_helyes"))
                {
                    // set correct answer index
                    quizItem.correctAnswer = string.Empty + (TryParseInt(allNodes.children[i].attributes["nolang_helyes"].Split(',')[0]) - 1);
                    // valaszokat keresni, amig letezik
                    for (int j = 1; j <= 99; j++)
                    {
                        // Looks for "valasz1" to "valasz99" without stopping at gaps, so "valasz1"
                        // and "valasz3" both count even when "valasz2" is missing. Blank or
                        // whitespace-only values are skipped.
                        string valaszAttrName = "valasz" + j;

                        if (allNodes.children[i].HasAttribute(valaszAttrName))
                        {
                            string valasz = allNodes.children[i].attributes[valaszAttrName];
                            if (!string.IsNullOrEmpty(valasz) && valasz.Trim() != string.Empty)
                            {
                                quizItem.answers = quizItem.answers.Concat(new string[] { valasz }).ToArray();
                            }
                        }
                    }
                }

               quizItems = quizItems.Concat(new QuizItem[] { quizItem }).ToArray();
            }
        }
        else
        {
            Debug.LogWarning("(" + this.GetType() + ") XML children count is 0 in #" + xmlChildIndex);
        }

        // Passes the items to the quiz window, but only when a LogicControl with a windowQuiz is
        // set.
        if (logicControl && logicControl.windowQuiz) logicControl.windowQuiz.SetBoardGameQuizItems(quizItems);
    }

    public virtual void Update()
    {
        // wait until first Update call to start first question
        if (!quizItemsSent && kData.language.dataXML != null)
        {
            // Runs once, on the first frame where language data exists.
            SendQuizItems(false);
            quizItemsSent = true;
        }
        if (!dataLoaded && kData.language.dataXML != null)
        {
            dataLoaded = true;
        }

        // Without Feedback the rating goes on in the same frame it is set; with Feedback,
        // OnFeedbackDone does it instead.
        if (!feedback && answerRating != QuizRating.Pending) DoWhatNext();

        // pending camera switchs
        UpdatePendingCameraSwitch();
    }
    public virtual void UpdatePendingCameraSwitch()
    {
        // Removes duplicates by camera name and keeps the first one. For example, [A, B, A]
        // becomes [A, B].
        PendingLogicCameraSwitchStruct[] copy = new PendingLogicCameraSwitchStruct[0];
        bool duplicate = false;
        // make a copy of the switchs array to discard duplicates
        for (int i = 0; i < pendingSwitchs.Length; i++)
        {
            duplicate = false;
            for (int j = 0; j < copy.Length; j++)
            {
                if (copy[j].cameraName == pendingSwitchs[i].cameraName)
                {
                    duplicate = true;
                    break;
                }
            }

            if (!duplicate) copy = copy.Concat(new PendingLogicCameraSwitchStruct[] { pendingSwitchs[i] }).ToArray();
        }
        pendingSwitchs = copy;

        // Nothing is taken from the queue while a transition runs. Otherwise one entry is handled
        // per call: [A, B] switches to A (unless A is already the active camera or the active
        // camera is the loader) and leaves [B] for a later frame.
        if (pendingSwitchs.Length > 0 && k.cameraManager.GetCurrentTransition() == null)
        {
            kCameraControl activeCamera = k.cameraManager.GetCurrentCamera();
            // only if not already the pointed camera
            if (activeCamera.name != pendingSwitchs[0].cameraName && activeCamera.name != kConstants.LOADER_CAMERA_OBJECT)
            {
                if (cameraLinkManager)
                    cameraLinkManager.SwitchCamera(pendingSwitchs[0].cameraName);
                else
                    k.cameraManager.Match(pendingSwitchs[0].cameraName);
            }

            copy = new PendingLogicCameraSwitchStruct[pendingSwitchs.Length - 1];
            for (int i = 1; i < pendingSwitchs.Length; i++)
            {
                copy[i - 1] = pendingSwitchs[i];
            }
            pendingSwitchs = copy;
        }
    }
    public virtual void DoRight()
    {
        if (isActive)
        {
            // The score changes only when a LogicControl is set.
            if (logicControl) logicControl.scores.scoreRight++;
            answerRating = QuizRating.Right;
            if (feedback) feedback.StartFeedback(answerRating);

            if (currentQuestionData != null)
            {
                // Runs before passed is set, so the question just answered is not aged in this
                // round.
                OnQuestionAnswered();
                currentQuestionData.passed = true;
                currentQuestionData.UpdateName();
            }
        }
        else Debug.LogWarning("DoRight() called on inactive logic");

    }
    public virtual void DoWrong()
    {
        if (isActive)
        {
            logicControl.scores.scoreWrong++;
            answerRating = QuizRating.Wrong;
            if (feedback) feedback.StartFeedback(answerRating);

            if (currentQuestionData != null)
            {
                // Counted before OnQuestionAnswered; InitRandomQuestions later uses this count to
                // choose how far WalkBackOnFailedQuestions moves failed questions.
                failedQuestionCount++;
                OnQuestionAnswered();
                currentQuestionData.failed = true;
                currentQuestionData.UpdateName();
            }
        }
        else Debug.LogWarning("DoRight() called on inactive logic");
    }
    public virtual void ResetMainCamera()
    {
        if (mainCamera) DoSwitchCamera(mainCamera.name);
    }
    public virtual void DoSwitchCamera(string cameraName)
    {
        // Always switches with no delay.
        StartCoroutine(DoSwitchCamera(cameraName, 0));
    }
    public virtual IEnumerator DoSwitchCamera(string cameraName, float delay)
    {
        if (k.cameraManager.GetCurrentTransition() != null)
        {
            // The delay is not stored in the queue, so a queued switch runs later without it.
            pendingSwitchs = pendingSwitchs.Concat(new PendingLogicCameraSwitchStruct[] { new PendingLogicCameraSwitchStruct(cameraName, 0) }).ToArray();
        }
        else
        {
            kCameraControl activeCamera = k.cameraManager.GetCurrentCamera();

            // only if not already the pointed camera
            if (activeCamera.name != cameraName && activeCamera.name != kConstants.LOADER_CAMERA_OBJECT)
            {
                if (delay > 0) yield return new WaitForSeconds(delay);

                if (cameraLinkManager)
                    cameraLinkManager.SwitchCamera(cameraName);
                else
                    k.cameraManager.Match(cameraName);
            }
        }
    }
    public virtual void DoWhatNext()
    {
        // Must run while answerRating still holds the result; it is cleared right after, so the
        // same answer is not handed on twice.
        logicControl.DoWhatNext(answerRating);
        answerRating = QuizRating.Pending;
    }
    public virtual void OnQuestionAnswered()
    {
        int i;
        for (i = 0; i < randomQuestions.Length; i++)
        {
            // Only questions already passed get older; RenewOldestQuestion later picks the highest
            // age.
            if (randomQuestions[i].passed)
            {
                randomQuestions[i].age++;
                randomQuestions[i].UpdateName();
            }
        }

        askedQuestionCount++;
    }
    public virtual void InitRandomQuestions()
    {
        int i = 0;
        if (!randomQuestionsInitialized)
        {
            // The deck has one entry per child of allNodes at this moment, in data order, and is
            // then shuffled.
            if (allNodes == null) allNodes = kData.language.dataXML.children[xmlChildIndex];

            randomQuestions = new LogicQuestionData[0];
            for (i = 0; i < allNodes.children.Length; i++)
            {
                randomQuestions = randomQuestions.Concat(new LogicQuestionData[] { new LogicQuestionData(i) }).ToArray();
            }
            RandomizeQuestions();

            randomQuestionsInitialized = true;
        }
        else
        {
            // get the number of not passed questions
            int unpassedCount = 0;
            for (i = 0; i < randomQuestions.Length; i++)
            {
                if (!randomQuestions[i].passed) unpassedCount++;
            }
            // renew N old answered questions if not passed is less than answered
            if (askedQuestionCount > unpassedCount)
            {
                // For example, 5 asked and 2 unpassed gives 5 - 2 = 3, so the three oldest passed
                // questions are renewed. The loop stops at 99 renewals.
                int renewCount = askedQuestionCount - unpassedCount;
                for (int j = 0; j < renewCount && j < 99; j++)
                {
                    RenewOldestQuestion();
                }
            }
            // walk back on failed questions
            WalkBackOnFailedQuestions();
        }

        // The counters cover one session only; the next entry measures afresh.
        failedQuestionCount = 0;
        askedQuestionCount = 0;
    }
    public virtual void RenewOldestQuestion()
    {
        int i;
        int maxAge = 0;
        int indexOfMaxAge = -1;
        for (i = 0; i < randomQuestions.Length; i++)
        {
            // The comparison is strict, so among equal ages the first is kept. When every age is
            // 0, nothing is renewed.
            if (randomQuestions[i].age > maxAge)
            {
                maxAge = randomQuestions[i].age;
                indexOfMaxAge = i;
            }
        }
        if (indexOfMaxAge > -1)
        {
            randomQuestions[indexOfMaxAge].Renew();
        }
    }
    public virtual void RandomizeQuestions()
    {
        randomQuestionIndex = 0;

        int i;
        int randomIndex = 0;
        for (i = 0; i < randomQuestions.Length; i++)
        {
            // UnityEngine.Random.Range with int bounds excludes the maximum, so randomIndex lies
            // in 0..Length-1. Each slot is swapped once with a random slot, which may be itself.
            randomIndex = UnityEngine.Random.Range(0, randomQuestions.Length);
            SwitchQuestion(i, randomIndex);
        }

        for (i = 0; i < randomQuestions.Length; i++)
        {
            // Clears passed and failed after the shuffle, but not age.
            randomQuestions[i].passed = false;
            randomQuestions[i].failed = false;
            randomQuestions[i].UpdateName();
        }
    }
    public virtual void SwitchQuestion(int i, int randomIndex)
    {
        // Only index and failed move between slots; passed and age stay with the slot.
        int indexHolder = randomQuestions[i].index;
        bool failedHolder = randomQuestions[i].failed;

        randomQuestions[i].index = randomQuestions[randomIndex].index;
        randomQuestions[i].failed = randomQuestions[randomIndex].failed;

        randomQuestions[randomIndex].index = indexHolder;
        randomQuestions[randomIndex].failed = failedHolder;

        randomQuestions[i].UpdateName();
        randomQuestions[randomIndex].UpdateName();
    }
    public virtual void WalkBackOnFailedQuestions()
    {
        int i;
        int walkFactor = 0;
        // More than two failures give a step of 2; one or two failures give 1; none gives 0, so no
        // swap is made.
        if (failedQuestionCount > 2) walkFactor = 2;
        else if (failedQuestionCount > 0) walkFactor = 1;
        

        walkBackIndexes = new int[0];
        walkForwardIndexes = new int[0];

        // Searches backwards from the question just served and forwards from the next slot,
        // wrapping at both ends. With randomQuestionIndex 4 and walkFactor 1, where slot 3 has not
        // failed and slot 2 has, the pair is (2, 5), and the failed question moves to slot 5.
        int indexBack = randomQuestionIndex - 1;
        int indexForward = randomQuestionIndex;
        // The 99 limit ends the search when fewer failed questions exist than walkFactor asks for.
        for (int j = 0; walkBackIndexes.Length < walkFactor && j < 99; j++)
        {
            if (indexBack < 0) indexBack = randomQuestions.Length - 1;
            if (indexForward >= randomQuestions.Length) indexForward = 0;

            if (randomQuestions[indexBack].failed)
            {
                walkBackIndexes = walkBackIndexes.Concat(new int[] { indexBack }).ToArray();
                walkForwardIndexes = walkForwardIndexes.Concat(new int[] { indexForward }).ToArray();
            }

            indexBack--;
            indexForward++;
        }

        for (i = 0; i < walkBackIndexes.Length && i < walkForwardIndexes.Length; i++)
        {
            SwitchQuestion(walkBackIndexes[i], walkForwardIndexes[i]);
        }
    }
    public virtual void UpdateCurrentQuestionData()
    {
        int i;
        bool unpassedQuestion = false;  // unpassed: not equal to answered
        for (i = 0; i < randomQuestions.Length; i++)
        {
            // Wraps the cursor back into range before reading. For example, with length 5, cursor
            // 4 and slot 4 passed, the next step reads slot 0.
            if (randomQuestionIndex >= randomQuestions.Length) randomQuestionIndex -= randomQuestions.Length;
            currentQuestionData = randomQuestions[randomQuestionIndex];
            if (!currentQuestionData.passed) unpassedQuestion = true;

            // Moves past the chosen slot, so the next call starts searching after it.
            randomQuestionIndex++;

            if (unpassedQuestion)
            {
                break;
            }
        }

        if (!unpassedQuestion)
        {
            // When every question is passed, the deck is reshuffled and all flags cleared; the
            // cursor restarts at 0 and slot 0 is served.
            RandomizeQuestions();
            if (randomQuestionIndex < randomQuestions.Length) currentQuestionData = randomQuestions[randomQuestionIndex++];
        }

        // Marks the chosen entry's name as the current one.
        if (currentQuestionData != null) currentQuestionData.name += " <<";
    }
    /// <summary>
    /// The current question's item, from the items built anew (and handed on) from the current language's data.
    /// </summary>
    public virtual QuizItem GetCurrentQuizItem()
    {
        SendQuizItems(false);
        // Works because SendQuizItems builds items in the same order as allNodes.children. Returns
        // null when currentNode is not found there.
        int index = allNodes != null ? Array.IndexOf(allNodes.children, currentNode) : -1;
        return index > -1 && index < quizItems.Length ? quizItems[index] : null;
    }
    public virtual LogicQuestionData[] GetRandomQuestions()
    {
        return randomQuestions;
    }
    public virtual void DoGetCurrentQuestion()
    {
        answerRating = QuizRating.Pending;

        if (allNodes != null)
        {
            currentNode = null;
            // Test mode serves children in data order: the first call gives child 0 and stores id
            // "0", the next gives child 1, and none is served once every child is given.
            if (logicControl.testMode)
            {
                if (allNodes.children.Length > hasGivenIds.Length)
                {
                    currentNode = allNodes.children[hasGivenIds.Length];
                    SetObjectIdToGiven(string.Empty + hasGivenIds.Length);
                }
            }
            else
            {
                UpdateCurrentQuestionData();
                if (currentQuestionData != null)
                {
                    // The id is the data index, which OnLanguageChanged reads back with int.Parse.
                    currentNode = allNodes.children[currentQuestionData.index];
                    string uniqueIDString = string.Empty + currentQuestionData.index;
                    SetObjectIdToGiven(uniqueIDString);
                }
            }
            
            if (currentNode == null)
                Debug.LogWarning("(" + this.GetType() + ") No question node");
        }
    }
    public virtual void DoStartCurrentQuestion()
    {
        //subclass will override it
    }
    public virtual void OnFeedbackDone()
    {
        if (isActive)
        {
            // The rating is handed on only if the Feedback is still active; otherwise this call
            // does nothing.
            if (feedback && feedback.IsActive()) DoWhatNext();
        }
        else Debug.LogWarning("OnFeedbackDone() called on inactive logic");
    }
    public virtual void OnQuizCorrectAnswerClicked()
    {
        if (isActive) DoRight();
    }
    public virtual void OnQuizWrongAnswerClicked()
    {
        if (isActive) DoWrong();
    }
    public virtual void OnLanguageChanged()
    {
        DoGetQuestions();
        if (hasGivenIds.Length > 0)
        {
            // Points the current node back to the last served question, taking its stored id as a
            // position in the reloaded children.
            currentNode = allNodes.children[int.Parse(hasGivenIds[hasGivenIds.Length - 1])];
        }
    }
}
