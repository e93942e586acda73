using System;


/// <summary>
/// One entry of kService's init list: the asset to initialize and the assets it waits for.
/// </summary>
[Serializable]
public class InitializationProcess {

	public kAsset target;
	// Assets that must be initialized before the target starts.
	public kAsset[] waitQueue;

	/// <summary>
	/// _initQueue is passed empty by every caller and not kept.
	/// </summary>
	public InitializationProcess (kAsset _target, kAsset[] _waitQueue, kAsset[] _initQueue) {
		this.target = _target;
		this.waitQueue = _waitQueue;
	}

	/// <summary>
	/// Starts the target once everything in the wait queue is initialized. At most the entries
	/// that may start this frame (canStart) do so; returns true if it started the target now, so
	/// kService lets the next entry wait a frame.
	/// </summary>
	public virtual bool Update(bool canStart) {
		if (!canStart || target.initializationStarted || target.IsInitialized()) return false;
		foreach (kAsset asset in waitQueue) {
			if (!asset.IsInitialized()) return false;
		}
		target.Initialize();
		return true;
	}
}
