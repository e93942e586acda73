/*
 * Quiz window that shows one picture per question, with a task description, and plays a matching
 * word clip. GetAllExternalAudio collects the ExternalAudio components under
 * externalSzavak[gameDataIndex] once. LoadCurrentQuestionImage then maps the question word to a
 * base name through psData, sets the image URL, and picks and plays the clip of that name, so
 * collection must happen first or no clip is found. On each GUI pass ContentQuiz polls imageLoader
 * until the image arrives, draws it through ContentImage and sizes the window once. Footer draws
 * the question counter and a state button, which in left-to-right layout also replays the clip.
 */
using System;

[Serializable()]
[UnityEngine.ExecuteInEditMode()]
public class WindowQuizAlphabet : WindowQuiz
{
    public UnityEngine.Texture2D image;
    public string soundName;
    public float gameTime = 0;
    public bool playSounds;
    public ImageLoader imageLoader;
    public string currentImageName = string.Empty;
    public string currentImageURL = string.Empty;
    public UnityEngine.Texture currentImage;
    
    public UnityEngine.GUIStyle imageStyle;
    
    public UnityEngine.GUIStyle questionStyle;
    
    public UnityEngine.Texture2D noImage;
    public UnityEngine.Texture2D usedImage;
    public UnityEngine.Texture2D soundImage;
    
    public ExternalAudio externalAudio;
    public bool loadExternalAudio;
    public ExternalAudio[] allExternalAudio = new ExternalAudio[]{};
    public UnityEngine.GameObject[] externalSzavak;
    
    public GameDataManagerAlphabet gameDataManager;
    public PictureSoundDataAlphabet psData;
    
    public UnityEngine.GUIStyle buttonStyle;
    
    public int xmlChildIndex;
    public string taskDescription = string.Empty;
    protected int imageBorder = 5;
    protected UnityEngine.Rect desiredImageRect = new UnityEngine.Rect(0, 0, 0, 0);
    private float alpha = 1;
    private XMLNode dataNode;
    
    /// <summary>
    /// While true, GetAllExternalAudio collects once; only AwakeEditor sets it true again, so clips
    /// are collected again only after that.
    /// </summary>
    private bool gameDataIsReady = true;
    
    public override void Awake()
    {
        base.Awake();
        // Unlike PictureSoundDataAlphabet, editor setup here also runs in play mode.
        AwakeEditor();
    }
    
    public override void AwakeEditor()
    {
        gameDataIsReady = true;
        // taskDescription comes from the leiras attribute of child xmlChildIndex and keeps its
        // earlier value when that attribute is absent.
        if (kData.language.dataXML != null)
        {
            dataNode = kData.language.dataXML.children[xmlChildIndex];
            if (dataNode.HasAttribute("leiras"))
            {
                taskDescription = dataNode.attributes["leiras"];
            }
        }
    }
    
    public override void Update()
    {
        base.Update();
        // One-shot trigger: the current clip is loaded once, then the flag clears itself.
        if (loadExternalAudio)
        {
            LoadExternalAudio();
            loadExternalAudio = false;
        }
    }
    
    public override void GetAllExternalAudio()
    {
        if (gameDataIsReady)
        {
            UnityEngine.Component[] audios = null;
            allExternalAudio = new ExternalAudio[]{};
            // GetComponentsInChildren without includeInactive searches the object and its children
            // but finds only components on active objects.
            audios = externalSzavak[gameDataManager.gameDataIndex].GetComponentsInChildren(typeof(ExternalAudio));
            foreach (UnityEngine.Component comp in audios)
            {
                ExternalAudio found = (ExternalAudio)comp;
                allExternalAudio = Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(ExternalAudio), allExternalAudio, new ExternalAudio[]{found}) as ExternalAudio[];
            }
            // Later calls do nothing, so a new gameDataIndex takes effect only after AwakeEditor
            // resets the flag.
            gameDataIsReady = false;
        }
    }
    
    public override void LoadExternalAudio()
    {
        if (externalAudio)
        {
            externalAudio.Load();
        }
    }
    
    public override void SetSoundName(string _soundName)
    {
        soundName = _soundName;
    }
    
    public override void SetImage(UnityEngine.Texture2D _image)
    {
        image = _image;
    }
    
    public override void SetTime(float _gameTime)
    {
        gameTime = _gameTime;
    }
    
    protected override void ContentQuiz(UnityEngine.Rect rect, bool isRTL, UnityEngine.Event _event)
    {
        questionStyle = UnityEngine.GUI.skin.GetStyle("Quiz Game Question Label");
        SetQuestion(taskDescription);
        if (!textsUpdated)
        {
            GetWindowTitle();
            textsUpdated = true;
        }
        // noImage is shown until imageLoader returns a texture for currentImageURL; the loader is
        // asked again on each pass while currentImage is still null.
        usedImage = noImage;
        
        if (currentImage)
        {
            usedImage = (UnityEngine.Texture2D)currentImage;
        }
        else
        {
            currentImage = imageLoader.GetImage(currentImageURL);
        }
        // ContentImage must run before the height sum below, because it sets
        // imageStyle.fixedHeight from the image being shown.
        ContentImage(rect, isRTL, _event);
        
        // The RTL conversion of the question is done only once; in left-to-right layout,
        // questionUpdated is not set here.
        if (!questionUpdated)
        {
            if (isRTL)
            {
                question = kConverter.TextToRTL(rawQuestion, rect.width, questionStyle);
                UpdateHeight();
                questionUpdated = true;
            }
        }
        // Content height is the question margins plus the wrapped label height plus the image
        // height: margins of 10 and 10, a 30-pixel label and a 200-pixel image give 250.
        int height = 0;
        height += questionStyle.margin.top;
        int labelHeight = (int)questionStyle.CalcHeight(new UnityEngine.GUIContent(taskDescription), rect.width);
        height += labelHeight + questionStyle.margin.bottom;
        height = (int)(height + imageStyle.fixedHeight);
        if (!heightUpdated)
        {
            // Adds the header, footer, content padding and 4 pixels: with header 40, footer 60 and
            // padding 10 and 10, a height of 250 becomes 374. The size is set only once until
            // heightUpdated is cleared, so a later, larger image does not resize the window.
            int totalHeight = (int)(headerStyle.fixedHeight + footerStyle.fixedHeight + contentStyle.padding.top + contentStyle.padding.bottom + height + 4);
            SetSize(width, totalHeight);
            heightUpdated = true;
        }
    }
    
    public override void LoadCurrentQuestionImage(string imageName)
    {
        int i;
        currentImageName = imageName;
        // At gameDataIndex 0 the name is used as given. Otherwise the row whose
        // names[gameDataIndex] equals it supplies its names[0]: at index 1, 'chien' in the row
        // {dog, chien} becomes 'dog', giving the URL images/dog.png. With no match, the given name
        // stays.
        if (gameDataManager.gameDataIndex != 0)
        {
            for (i = 0; i < psData.noLangWords.Length; i++)
            {
                if (psData.noLangWords[i].names[gameDataManager.gameDataIndex] == imageName)
                {
                    currentImageName = psData.noLangWords[i].names[0];
                    break;
                }
            }
        }
        currentImageURL = "images/" + currentImageName + ".png";
        // Clearing currentImage makes the next ContentQuiz pass request the new URL.
        currentImage = null;
        externalAudio = null;
        for (i = 0; i < allExternalAudio.Length; i++)
        {
            // Clip object names are compared without case; if none matches, externalAudio stays
            // null.
            if (allExternalAudio[i].name.ToLower() == currentImageName.ToLower())
            {
                externalAudio = allExternalAudio[i];
                break;
            }
        }
        if (externalAudio)
        {
            externalAudio.Load(true);
            ExternalAudioPlayAfterLoad();
        }
        else
            UnityEngine.Debug.Log("externalAudio Baj");
    }
    
    public override void ContentImage(UnityEngine.Rect rect, bool isRTL, UnityEngine.Event _event)
    {
        // When usedImage is null, neither the description label nor the image is drawn.
        if (usedImage)
        {
            imageStyle = UnityEngine.GUI.skin.GetStyle("box");
            imageStyle.normal.background = usedImage;
            // Both box dimensions scale with kGlobals.skinSize: a 100×80 image at skinSize 2 fills
            // 200×160.
            imageStyle.fixedHeight = usedImage.height * kGlobals.skinSize;
            imageStyle.fixedWidth = usedImage.width * kGlobals.skinSize;
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.Label(taskDescription, questionStyle, UnityEngine.GUILayout.Width(rect.width));
            UnityEngine.GUILayout.Box(string.Empty, imageStyle);
        }
    }
    
    public override void ExternalAudioPlayAfterLoad()
    {
        // Other ExternalAudioType values are not played here.
        if (externalAudio.type == ExternalAudioType.Audio)
            externalAudio.audio.Play();
    }
    
    protected override void Footer(UnityEngine.Rect rect, bool isRTL, UnityEngine.Event _event)
    {
        UnityEngine.GUIStyle scoreStyle = UnityEngine.GUI.skin.GetStyle("Quiz Game Score Label");
        // Building a fresh style on each pass keeps the None-state changes below from carrying
        // over to other states.
        buttonStyle = new UnityEngine.GUIStyle("Quiz State Button");
        UnityEngine.Texture2D texture = null;
        UnityEngine.GUILayout.BeginArea(rect);
        UnityEngine.GUILayout.BeginHorizontal();
        // The right-to-left branch mirrors the order, placing the state button first, and converts
        // the counter digits; it gives the None state no action.
        if (isRTL)
        {
            texture = GetButtonTexture(buttonState);
            if (UnityEngine.GUILayout.Button(new UnityEngine.GUIContent(texture), "Quiz State Button"))
            {
                // Next moves to the next question, while Evaluate leads to a restart.
                if (buttonState == QuizButtonState.Next)
                    DoNextClick();
                else if (buttonState == QuizButtonState.Evaluate)
                    DoRestartClick();
            }
            
            UnityEngine.GUILayout.Box(string.Empty, "Quiz State Button Separator");
            
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.FlexibleSpace();
            // The counter is one-based: currentQuestion 2 with maxQuestion 10 shows 3/10.
            UnityEngine.GUILayout.Label(string.Empty + kConverter.TextToRTL(string.Empty + (currentQuestion + 1)) + "/" + kConverter.TextToRTL(string.Empty + maxQuestion), scoreStyle);
            UnityEngine.GUILayout.Box(string.Empty, "Quiz Game Score Icon All");
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndVertical();
        }
        else
        {
            UnityEngine.GUILayout.BeginVertical();
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.BeginHorizontal();
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.Box(string.Empty, "Quiz Game Score Icon All");
            UnityEngine.GUILayout.Label(string.Empty + (currentQuestion  + 1) + "/" + maxQuestion, scoreStyle);
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndHorizontal();
            UnityEngine.GUILayout.FlexibleSpace();
            UnityEngine.GUILayout.EndVertical();
            
            UnityEngine.GUILayout.Box(string.Empty, "Quiz State Button Separator");
            
            texture = GetButtonTexture(buttonState);
            // In the None state the button shows soundImage with a margin of 5 × skinSize on every
            // side, truncated to an integer: skinSize 1.5 gives 7.
            if (buttonState == QuizButtonState.None)
            {
                buttonStyle.normal.background = soundImage;
                buttonStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
                buttonStyle.margin = new UnityEngine.RectOffset((int)(5 * kGlobals.skinSize), (int)(5 * kGlobals.skinSize), (int)(5 * kGlobals.skinSize), (int)(5 * kGlobals.skinSize));
            }
            
            if (UnityEngine.GUILayout.Button(new UnityEngine.GUIContent(texture), buttonStyle))
            {
                if (buttonState == QuizButtonState.None)
                {
                    // externalAudio is null while the question has no clip.
                    if (externalAudio)
                        externalAudio.audio.Play();
                }
                else if (buttonState == QuizButtonState.Next)
                    DoNextClick();
                else if (buttonState == QuizButtonState.Evaluate)
                    DoRestartClick();
            }
        }
        
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.EndArea();
    }
    
}
