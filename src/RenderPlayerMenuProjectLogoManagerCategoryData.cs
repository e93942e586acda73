/*
 * Groups a main, sub and synthetic category and builds a label from their ids, hidden in the
 * inspector. For example, main "a", no sub and synthetic "s" give "a / ? - s".
 */
using System;
using UnityEngine;

[System.Serializable]
public class RenderPlayerMenuProjectLogoManagerCategoryData
{
    [HideInInspector]
    public string name;
    public RenderPlayerMenuMainCategoryData mainCategory;
    public RenderPlayerMenuSubCategoryData subCategory;
    public RenderPlayerMenuSyntheticCategoryData syntheticCategory;
    
    public RenderPlayerMenuProjectLogoManagerCategoryData(RenderPlayerMenuMainCategoryData mainCategory, RenderPlayerMenuSubCategoryData subCategory, RenderPlayerMenuSyntheticCategoryData syntheticCategory)
    {
        name = String.Empty;
        // Each missing category is written as "?", so the label always keeps all three slots.
        if(mainCategory){name += mainCategory.id;}else{name += "?";}
        name += " / ";
        if(subCategory){name += subCategory.id;}else{name += "?";}
        name += " - ";
        if(syntheticCategory){name += syntheticCategory.id;}else{name += "?";}
        this.mainCategory = mainCategory;
        this.subCategory = subCategory;
        this.syntheticCategory = syntheticCategory;
    }

}
