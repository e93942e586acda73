/*
 * Holds one menu project's display data: localized titles and keywords, language and icon lists,
 * availability and filter state, an image fetched by URL, and links to its categories. Lookups for
 * languages, icons, titles and keywords use the arrays of serializedData when it tests true, and
 * otherwise the local arrays. Several GetTitle and GetKeyword overloads take ignoreSerializedData
 * to force the local arrays. ResetText reselects the title and keyword for kGlobals.languageId.
 * imageLoadingPriority also works as a loaded marker, because it becomes -1 once an image is set
 * or downloaded.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RenderPlayerMenuProjectData : RenderPlayerMenuData
{
    public string id;
    public SerializableRenderPlayerMenuProjectData serializedData;
    public bool available;
    public RenderPlayerMenuProjectDataFilterState filterState;
    public GUITextData title;
    public Texture2D image;
    public RenderPlayerMenuProjectDataImageState imageState;
    public float imageLoadingPriority = 1;
    public float priority;
    public string[] keywordList = new string[0];
    public GUITextData keyword;
    public GUITextLanguageData[] titles = new GUITextLanguageData[0];
    public string[] languages = new string[0];
    public string[] icons = new string[0];
    public GUITextLanguageData[] keywords = new GUITextLanguageData[0];
    public RenderPlayerMenuMainCategoryData mainCategory;
    public RenderPlayerMenuSubCategoryData subCategory;
    public RenderPlayerMenuSyntheticCategoryData mainSyntheticCategory;
    public RenderPlayerMenuSyntheticCategoryData[] syntheticCategories = new RenderPlayerMenuSyntheticCategoryData[0];
    public WWW wwwImage;

    public override void Awake()
    {
        base.Awake();
    }
    
    public override void Start()
    {
        base.Start();
    }
    
    public override bool HasLanguage(string languageId)
    {
        // serializedData takes priority: when it is set, the local languages array is not
        // consulted at all.
        return !serializedData ? HasLanguage(languageId, languages) : HasLanguage(languageId, serializedData.languages);
    }

    public override bool HasLanguage(string languageId, string[] _languages)
    {
        for(int i=0;i<_languages.Length;++i)
        {
            // Exact, case-sensitive string comparison; an empty array always gives false.
            if(_languages[i] == languageId)
            {
                return true;
            }
        }

        return false;
    }

    public override bool HasIcon(string iconId)
    {
        return !serializedData ? HasIcon(iconId, icons) : HasIcon(iconId, serializedData.icons);
    }
    
    public override bool HasIcon(string iconId, string[] _icons)
    {
        for(int i=0;i<_icons.Length;++i)
        {
            if(_icons[i] == iconId)
            {
                return true;
            }
        }
        
        return false;
    }

    public override bool IsVisible()
    {
        // Both conditions must hold: an available project whose filter state is Denied is hidden.
        return available && filterState != RenderPlayerMenuProjectDataFilterState.Denied;
    }
    
    public override void SetImageLoadPriority(float priority)
    {
        // Once the priority has reached -1 or below, as SetImage and a successful LoadImage leave
        // it, later priority updates are ignored.
        if(imageLoadingPriority > -1)
        {
            imageLoadingPriority = priority;
        }
    }
    
    public override float GetImageLoadPriority()
    {
        return imageLoadingPriority;
    }

    public override void SetImage(Texture2D _image)
    {
        image = _image;
        imageLoadingPriority = -1;
    }

    public override void ResetText()
    {
        SetTitle();
        SetKeyword();
    }

    public override void AddKeyword(GUITextLanguageData _keyword)
    {
        for(int i=0;i<keywords.Length;++i)
        {
            // Ids stay unique in keywords when entries are added through this method: an entry
            // with the same id is replaced in place, and a new id is appended at the end.
            if(keywords[i].id == _keyword.id)
            {
                keywords[i] = _keyword;
                return;
            }
        }
        
        keywords = keywords.Concat(new GUITextLanguageData[]{_keyword}).ToArray();
    }

    public override void AddTitle(GUITextLanguageData _title)
    {
        for(int i=0;i<titles.Length;++i)
        {
            if(titles[i].id == _title.id)
            {
                titles[i] = _title;
                return;
            }
        }
        
        titles = titles.Concat(new GUITextLanguageData[]{_title}).ToArray();
    }

    public override void SetTitle()
    {
        SetTitle(kGlobals.languageId);
    }

    public override void SetTitle(int index)
    {
        if(serializedData)
        {
            SetTitle(index, serializedData.titles);
        }
        else
        {
            SetTitle(index, titles);
        }
    }

    public override void SetTitle(int index, GUITextLanguageData[] _titles)
    {
        if(index >= 0 && index < _titles.Length)
        {
            // title now refers to the array entry's own label object, not a copy. An out-of-range
            // index leaves title unchanged.
            title = _titles[index].label;
        }
    }

    public override GUITextData GetTitle(string langId)
    {
        return GetTitle(langId, false);
    }
    
    public override GUITextData GetTitle(string langId, bool ignoreSerializedData)
    {
        return serializedData && !ignoreSerializedData ? GetTitle(langId, serializedData.titles) : GetTitle(langId, titles);
    }

    public override GUITextData GetTitle(string langId, GUITextLanguageData[] _titles)
    {
        for(int i=0;i<_titles.Length;++i)
        {
            // Entries with empty text are skipped, so a present but blank translation falls
            // through to the "en" lookup.
            if(_titles[i].id == langId && _titles[i].label.text != String.Empty)
            {
                return _titles[i].label;
            }
        }

        // Falls back once to "en", and returns null if that is missing too. For example, "de" with
        // only "en" and "fr" entries returns the "en" label, while "de" with only "fr" returns
        // null.
        return langId != "en" ? GetTitle("en", _titles) : null;
    }

    public override GUITextData GetKeyword(string langId)
    {
        return GetKeyword(langId, false);
    }
    
    public override GUITextData GetKeyword(string langId, bool ignoreSerializedData)
    {
        return serializedData && !ignoreSerializedData ? GetKeyword(langId, serializedData.keywords) : GetKeyword(langId, keywords);
    }
    
    public override GUITextData GetKeyword(string langId, GUITextLanguageData[] _keywords)
    {
        for(int i=0;i<_keywords.Length;++i)
        {
            // Unlike GetTitle, this needs an exact id match and has no "en" fallback. A matching
            // entry is returned even when its text is empty.
            if(_keywords[i].id == langId)
            {
                return _keywords[i].label;
            }
        }

        return null;
    }

    public override System.String GetTitleText()
    {
        return GetTitleText(kGlobals.languageId);
    }

    public override string GetTitleText(string langId)
    {
        return GetTitleText(langId, false);
    }
    
    public override string GetTitleText(string langId, GUIStyle labelStyle, int maxWidth)
    {
        return GetTitleText(langId, false, labelStyle, maxWidth);
    }

    /// <summary>
    /// Checks the local titles first; with serialized data, only a local title in langId itself
    /// counts. A title found only through the serialized data is appended
    /// locally under langId, so later calls find it at once. The text is cached per font size and
    /// width. For example, the same title drawn at size 14 and at size 18 is converted twice and
    /// stored twice.
    /// </summary>
    public override System.String GetTitleText(System.String langId, bool ignoreSerializedData, GUIStyle labelStyle, int maxWidth)
    {
        // When serializedData is set, the filtered array holds only entries in langId, so the "en"
        // fallback inside GetTitle finds nothing locally.
        GUITextData textObject = GetTitle(langId, serializedData ? titles.Where(t => t.id == langId).ToArray() : titles);

        if(textObject == null)
        {
            // The lookup goes through GetTitle, so its "en" fallback applies. For example, if
            // langId is "de" and the serialized titles hold only "en", that "en" label is stored
            // locally under "de", and later calls for "de" return it.
            textObject = GetTitle(langId); if(textObject != null) titles = titles.Concat(new GUITextLanguageData[]{new GUITextLanguageData(langId, textObject)}).ToArray();
        }

        if(textObject == null)
        {
            return String.Empty;
        }

        // An empty string from the cache means no converted text is stored yet for this font size
        // and width.
        System.String cachedText = textObject.GetText(labelStyle.fontSize, maxWidth);

        if(cachedText != String.Empty)
        {
            return cachedText;
        }

        // The raw text is converted with kConverter.TextToRTL for this width and style. The result
        // is then stored so that the same size and width skip conversion.
        System.String resultText = kConverter.TextToRTL(textObject.rawText, maxWidth, labelStyle);
        textObject.SetText(resultText, labelStyle.fontSize, maxWidth);
        return resultText;
    }

    public override System.String GetTitleText(System.String langId, bool ignoreSerializedData)
    {
        GUITextData textObject = GetTitle(langId, ignoreSerializedData);
        
        return textObject == null ? System.String.Empty : textObject.GetText();
    }

    public override System.String GetKeywordText(string langId)
    {
        return GetKeywordText(langId, false);
    }
    
    public override System.String GetKeywordText(string langId, bool ignoreSerializedData)
    {
        GUITextData textObject = GetKeyword(langId, ignoreSerializedData);
        
        // Keywords return the raw text, unlike titles, which return GetText.
        return textObject == null ? System.String.Empty : textObject.GetRawText();
    }

    public override void SetTitle(string langId)
    {
        if(serializedData)
        {
            SetTitle(langId, serializedData.titles);
        }
        else
        {
            SetTitle(langId, titles);
        }
    }

    public override void SetTitle(string langId, GUITextLanguageData[] _titles)
    {
        string[] locales = new []{"", "en", "hu"};
        // The outer loop runs over fallback locales and the inner loop runs over entries, so entry
        // position decides within each pass. For example, with titles [("", A), ("de", B)] and
        // langId "de", A is chosen on the first pass before B is reached.
        for(int j=0;j<locales.Length;++j)
        {
            for(int i=0;i<_titles.Length;++i)
            {
                if (kUtils.StringsEqual(_titles[i].id, langId) || kUtils.StringsEqual(_titles[i].id, locales[j]))
                {
                    // The label is copied into the existing title object through Set, so title
                    // must already be non-null here.
                    title.Set(_titles[i].label);
                    title.GetText();
                    return;
                }
            }
        }
    }
    
    public override void SetKeyword()
    {
        SetKeyword(kGlobals.languageId);
    }

    public override void SetKeyword(string langId)
    {
        if(serializedData)
        {
            SetKeyword(langId, serializedData.keywords);
        }
        else
        {
            SetKeyword(langId, keywords);
        }
    }
    
    public override void SetKeyword(string langId, GUITextLanguageData[] _keywords)
    {
        string[] locales = new []{"", "en", "hu"};
        for(int j=0;j<locales.Length;++j)
        {
            for(int i=0;i<_keywords.Length;++i)
            {
                // Without an entry in langId, the first entry in "", then "en", then "hu" is taken.
                if (kUtils.StringsEqual(_keywords[i].id, langId) || kUtils.StringsEqual(_keywords[i].id, locales[j]))
                {
                    // keyword is assigned by reference, and then keywordList is rebuilt from its
                    // raw text.
                    keyword = _keywords[i].label;
                    SplitKeyword();
                    return;
                }
            }
        }
    }

    public override void SplitKeyword()
    {
        // keyword must be non-null. Splitting on commas and trimming turns "a, b ,c" into
        // ["a","b","c"], while "a,,b" keeps an empty middle entry and empty raw text gives one
        // empty entry.
        keywordList = keyword.rawText.Split(new char[] {','}); 
        for(int i=0;i<keywordList.Length;++i)
        {
            keywordList[i] = keywordList[i].Trim();
        }
    }

    public override IEnumerator LoadImage(string imageUrl)
    {
        // Outside play mode the coroutine ends at once without changing any state.
        if(Application.isPlaying)
        {
            // A new download starts when there is no request, the URL differs, or the last request
            // failed. A repeated call for the same URL while it is still downloading does nothing.
            if(wwwImage==null || (wwwImage.url!=imageUrl) || !String.IsNullOrEmpty(wwwImage.error))
            {
                imageState = RenderPlayerMenuProjectDataImageState.Downloading;

                wwwImage = new WWW(imageUrl);

                yield return wwwImage;

                if(String.IsNullOrEmpty(wwwImage.error))
                {
                    imageState = RenderPlayerMenuProjectDataImageState.Done;
                    // Setting -1 locks the priority, so SetImageLoadPriority no longer changes it.
                    imageLoadingPriority = -1;
                    image = wwwImage.texture;
                    // Clearing the request means a later call, even with the same URL, downloads
                    // again.
                    wwwImage = null;
                }
                else
                {
                    // The failed request is kept, so its non-empty error lets the next call retry.
                    imageState = RenderPlayerMenuProjectDataImageState.Error;
                    Debug.Log(gameObject.name + " image Load ERROR - " + imageUrl);
                }
            }
        }
    }

    public override string GetImagePath()
    {
        // Built only from id; for example, id "p1" gives "Assets/Resources/images_low/p1.jpg".
        return "Assets/Resources/images_low/" + id + ".jpg";
    }

    public override void RemoveSyntheticCategory(RenderPlayerMenuSyntheticCategoryData syntheticCategory)
    {
        // Builds a new array instead of editing in place, so the removal loop is unaffected while
        // it iterates.
        RenderPlayerMenuSyntheticCategoryData[] keptCategories = new RenderPlayerMenuSyntheticCategoryData[0];

        for(int i=0;i<syntheticCategories.Length;++i)
        {
            if(syntheticCategories[i]==syntheticCategory)
            {
                // RemoveProject is called once for each matching entry, so a category listed twice
                // is told twice. mainSyntheticCategory is left untouched.
                syntheticCategory.RemoveProject(this);
            }
            else
            {
                keptCategories = keptCategories.Concat(new RenderPlayerMenuSyntheticCategoryData[]{syntheticCategories[i]}).ToArray();
            }
        }

        syntheticCategories = keptCategories;
    }
}
