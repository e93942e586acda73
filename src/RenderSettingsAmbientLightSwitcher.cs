/*
 * Switches the scene ambient light among a list of colours. The setters change ambientLightIndex,
 * and Update writes the matching colour to RenderSettings whenever the index changes.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class RenderSettingsAmbientLightSettings 
{
	public Color color;
}

[System.Serializable()]
public class RenderSettingsAmbientLightSwitcher : MonoBehaviour 
{
	public RenderSettingsAmbientLightSettings[] ambientLights = new RenderSettingsAmbientLightSettings[0];
	public int ambientLightIndex = 0;
	
	/// <summary>
	/// Starts at 0, so entry 0 is applied only after the index moves away and back.
	/// </summary>
	private int lastAmbientLightIndex = 0;
	
	public virtual int GetAmbientLightIndex () 
	{
		return ambientLightIndex;
	}
	
	public virtual void SetAmbientLightIndex ( int index ) 
	{
		ambientLightIndex = index;
	}
	
	public virtual void SetAmbientLightIndex ( object[] @params ) 
	{
		// Takes the first element through Convert.ToInt32, so either 3 or "3" selects entry 3.
		ambientLightIndex = Convert.ToInt32(@params[0]);
	}
	
	public virtual void Update () 
	{
		if( lastAmbientLightIndex != ambientLightIndex )
		{
			lastAmbientLightIndex = ambientLightIndex;
			RenderSettings.ambientLight = ambientLights[ambientLightIndex].color;
		}
	}
}
