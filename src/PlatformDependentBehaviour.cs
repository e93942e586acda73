/*
 * Lets a scene switch content on or off per platform and graphics quality. On Awake and on every
 * Update, DoBehaving checks each entry of platforms against the running platform. On a match it
 * applies one shared effect to the listed Behaviours and then to the listed GameObjects, plus this
 * GameObject when isThisGameObjectAffected is set. The effect either enables or disables them
 * depending on whether the quality level fits the qualityFilter entry at the same index, or
 * destroys them immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class PlatformDependentBehaviour : MonoBehaviour {
	/// <summary>
	/// Paired by index with qualityFilter: platforms[i] uses qualityFilter[i], so the enable and
	/// disable effects need a filter entry for each listed platform.
	/// </summary>
	public RuntimePlatform[] platforms = new RuntimePlatform[0];
	public GameObject[] affectedGameObjects = new GameObject[1];
	public Behaviour[] affectedBehaviours = new Behaviour[1];
	public PlatformDependentBehaviourEffect effect = PlatformDependentBehaviourEffect.disable;
	public PlatformDependentBehaviourQuality[] qualityFilter;
	/// <summary>
	/// When true, this component's own GameObject joins the targets, so the disable effect can
	/// deactivate its holder.
	/// </summary>
	public bool isThisGameObjectAffected = true;

	public virtual void Awake () {
		DoBehaving();
	}

	public virtual void Update () {
		DoBehaving();
	}

	public virtual void DoBehaving () { // shut off or destroy disabled platforms
		int j;
		// A platform listed twice is handled twice, each time with its own filter entry, so the
		// later entry decides the final state.
		for( int i = 0; i < platforms.Length; i++ ) {
			if( Application.platform == platforms[i] ){
				PlatformDependentBehaviourEffect currentEffect = effect;
				GameObject[] targetObjects;

				Behaviour[] behaviours = affectedBehaviours;
				j = 0;
				while (j < behaviours.Length ) {
	    				// Unity's bool conversion skips unassigned or already destroyed entries,
	    				// including ones removed by an earlier destroy effect.
	    				if( behaviours[j] ) {
						if(currentEffect == PlatformDependentBehaviourEffect.enable) {
							// The enable effect turns the target on only for a matching quality,
							// and the disable effect is its inverse; for example, filter high at
							// level 3 gives false for enable and true for disable.
							behaviours[j].enabled = IsQualityMatch( qualityFilter[i] ); 

						} else if(currentEffect == PlatformDependentBehaviourEffect.disable) {
							behaviours[j].enabled = !IsQualityMatch( qualityFilter[i] ); 

						} else if(currentEffect == PlatformDependentBehaviourEffect.destroy) {
							UnityEngine.Object.DestroyImmediate( behaviours[j] ); 
						}

					}
				++j;
				}

				targetObjects = affectedGameObjects; 
				// The combined array is kept in the local only, so the affectedGameObjects field
				// is left as it is.
				if( isThisGameObjectAffected )
					targetObjects = (GameObject[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(UnityEngine.GameObject), targetObjects, new UnityEngine.GameObject[] {this.gameObject}); 

				j = 0;
				while (j < targetObjects.Length) {
	    				if( targetObjects[j] ) {
						if(currentEffect == PlatformDependentBehaviourEffect.enable) {
							targetObjects[j].SetActive( IsQualityMatch( qualityFilter[i] ) ); 

						} else if(currentEffect == PlatformDependentBehaviourEffect.disable) {
							targetObjects[j].SetActive( !IsQualityMatch( qualityFilter[i] ) ); 

						} else if(currentEffect == PlatformDependentBehaviourEffect.destroy) {
							UnityEngine.Object.DestroyImmediate( targetObjects[j] ); 
						}

					}

				++j;
				}

			}

		}

	}

	/// <summary>
	/// Compares QualitySettings.GetQualityLevel() against levels 1, 3 and 5; for example,
	/// mediumAndLow is true at level 1 or 3 and false at level 5, and levels such as 0, 2 or 4
	/// match only anyQuality.
	/// </summary>
	public virtual bool IsQualityMatch (PlatformDependentBehaviourQuality quality) {
		if(quality ==PlatformDependentBehaviourQuality.anyQuality) {
			return true;

		} else if(quality ==PlatformDependentBehaviourQuality.mediumAndHigh) {
			if(QualitySettings.GetQualityLevel() == 5)
				return true; 

			if(QualitySettings.GetQualityLevel() == 3)
				return true; 

		} else if(quality ==PlatformDependentBehaviourQuality.mediumAndLow) {
			if(QualitySettings.GetQualityLevel() == 1)
				return true; 

			if(QualitySettings.GetQualityLevel() == 3)
				return true; 

		} else {
			if(quality ==PlatformDependentBehaviourQuality.medium) {
				return QualitySettings.GetQualityLevel() == 3; 

			} else if(quality ==PlatformDependentBehaviourQuality.high) {
				return QualitySettings.GetQualityLevel() == 5; 

			} else if(quality ==PlatformDependentBehaviourQuality.low) {
				return QualitySettings.GetQualityLevel() == 1; 
			}

		}

		// Reached when a two-level filter finds neither level, or for a quality value that none of
		// the branches handles.
		return false;
	}

}
