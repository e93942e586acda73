using System;

/// <summary>
/// A placeholder step RenderPlayer puts into the service's initialization before the dbinit step,
/// so the service waits until the loading bar is full; RenderPlayer.EndServiceInitDelay ends it.
/// </summary>
[Serializable]
public class RenderPlayerServiceInitializationDelay : kAsset {

	public new virtual void EndInitialization() {
		base.EndInitialization();
	}
}
