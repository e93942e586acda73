/*
 * Forwards requests to open a 3D bundle, identified by main category, sub category and bundle ID,
 * to RenderPlayer.Load3DFromMenuControl. Setting open3D makes the next Update send the same call
 * with the stored fields.
 */
using UnityEngine;
using System;

[Serializable]
public class RenderPlayerMenuControl : MonoBehaviour
{
	public string mainCategory;
	public string subCategory;
	public string bundleID;

	public bool open3D;

	// Update is called once per frame
	public void Update ()
	{
		if(open3D)
		{
			open3D = false;
			Open3D();
		}
	}

	public void Open3D(object[] @params)
	{
		// Expects at least three strings in this order; a shorter array or another type throws.
		this.mainCategory = (string)@params[0];
		this.subCategory = (string)@params[1];
		this.bundleID = (string)@params[2];

		Open3D();
	}

	public void Open3D(string mainCategory, string subCategory, string bundleID)
	{
		this.mainCategory = mainCategory;
		this.subCategory = subCategory;
		this.bundleID = bundleID;

		Open3D();
	}

	public void Open3D()
	{
		RenderPlayer.renderPlayer.Load3DFromMenuControl(mainCategory, subCategory, bundleID);
	}
}
