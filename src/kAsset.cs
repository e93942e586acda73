using UnityEngine;
using UnityEngine.UI;
using System;
using Ionic.Zip;


/// <summary>
/// Base component whose initialization state is tracked by three fields; subclasses are expected to
/// call EndInitialization once their work finishes.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/Asset")]
public class kAsset : MonoBehaviour {

	
	[HideInInspector]
	public bool initialized;
	[HideInInspector]
	public bool initializationStarted;
	[HideInInspector]
	public float initializationProgress;	// From 0 to 1

	
	public kAsset () {
	}

	/// <summary>
	/// Gets the name of the class.
	/// </summary>
	/// <returns>The class name.</returns>
	public virtual string GetClassName() {
		// Concatenating with an empty string turns the Type into its full name, namespace included
		// when there is one.
		return string.Empty + GetType();
	}

	/// <summary>
	/// Gets the class name of the game object (UIAO, Portal, Howto, etc).
	/// </summary>
	/// <returns>The game object name.</returns>
	public virtual string GetGameObjectName() {
		return gameObject.name;
	}

	/// <summary>
	/// Sets the component state.
	/// </summary>
	/// <param name="_enabled">Is the component enabled</param>
	public virtual void SetEnabled(bool _enabled) {
		enabled = _enabled;
	}

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	public virtual void Initialize() {
		// Only marks the start; initialized stays false until EndInitialization runs, so
		// InitializingInProgress reports true in between.
		initializationStarted = true;
	}

	/// <summary>
	/// Determines whether this instance is initialized.
	/// </summary>
	/// <returns>True if it's initialized</returns>
	public virtual bool IsInitialized() {
		return initialized;
	}

	/// <summary>
	/// Gets this instance initialization progress.
	/// </summary>
	public virtual float GetInitializationProgress() {
		return initializationProgress;
	}

	/// <summary>
	/// Determines if the initializationStarted == true and initialized != true.
	/// </summary>
	public virtual bool InitializingInProgress() {
		// False both before Initialize is called and after EndInitialization, so callers can tell
		// "not started" from "done" through IsInitialized.
		return initializationStarted && !initialized;
	}

	protected virtual void EndInitialization() {
		initialized = true;
	}

	/// <summary>
	/// Put your code here (will be executed every frame if the component is enabled).
	/// </summary>
	public virtual void Main() {
	}
}
