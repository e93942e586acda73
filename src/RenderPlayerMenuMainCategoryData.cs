using System;
using System.Linq;

/// <summary>
/// Menu entry for a main category. Titles are kept per language, and visibility changes are passed
/// to the data manager.
/// </summary>
[System.Serializable]
public class RenderPlayerMenuMainCategoryData : RenderPlayerMenuData
{
    public string id;
    public bool visible;
    public GUITextData title;
    public GUITextLanguageData[] titles = new GUITextLanguageData[0];
    public RenderPlayerMenuSubCategoryData[] subCategories = new RenderPlayerMenuSubCategoryData[0];
    public bool updateVisibility;

    private RenderPlayerMenuDataManager renderPlayerMenuDataManager;

    public override void Awake()
    {
        base.Awake();

        // The manager is looked up once here. UpdateVisibility depends on this lookup, so the
        // manager must exist when Awake runs.
        renderPlayerMenuDataManager = (RenderPlayerMenuDataManager)FindObjectOfType(typeof(RenderPlayerMenuDataManager));
    }
    
    public override void Start()
    {
        base.Start();
    }
    
    public override void UpdateVisibility()
    {
        renderPlayerMenuDataManager.UpdateSubCategoryVisibility(id);
    }
    
    public override void ResetText()
    {
        SetTitle();
    }

    /// <summary>
    /// Replaces the entry with the same language id, or appends one, so each language has at most
    /// one title.
    /// </summary>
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

    public override void SetTitle(int index)
    {
        // An out-of-range index leaves the current title unchanged.
        if(index >= 0 && index < titles.Length)
        {
            title = titles[index].label;
        }
    }
    
    public override void SetTitle()
    {
        SetTitle(kGlobals.languageId);
    }

    /// <summary>
    /// Copies the label into the existing title object, so that object must not be null. A title
    /// matches when its id equals langId; without one, the first title in "", then "en", then "hu"
    /// is taken. If nothing matches, the title is left unchanged.
    /// </summary>
    public override void SetTitle(string langId)
    {
        string[] locales = new []{"", "en", "hu"};
        for(int j=0;j<locales.Length;++j)
        {
            for(int i=0;i<titles.Length;++i)
            {
                if(kUtils.StringsEqual(titles[i].id, langId) || kUtils.StringsEqual(titles[i].id, locales[j]))
                {
                    title.Set(titles[i].label);
                    title.GetText();
                    return;
                }
            }
        }
    }

}
