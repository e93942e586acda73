/*
 * Pairs a logo sprite with the category type it belongs to.
 */
using UnityEngine;
using System;

[Serializable()]
public class RenderPlayerLoadingProgressLogoData {
	public Sprite sprite;
	public RenderPlayerMenuSyntheticCategoryType categoryType;
}
