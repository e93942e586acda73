using UnityEngine;
using System;

/// <summary>
/// Queues the bundle containers requested at start (RenderPlayer.customBundleLoading) and hands each
/// to RenderPlayer for loading once the player is running.
/// </summary>
[Serializable]
public class AssetBundleManager : MonoBehaviour {
	private AssetBundleContainer[] pending = new AssetBundleContainer[0];

	/// <summary>
	/// With loadNow the container is queued for loading.
	/// </summary>
	public virtual void AddContainer(AssetBundleContainer container, bool loadNow) {
		if (loadNow)
			pending = pending.AddArrays(new AssetBundleContainer[] { container });
	}

	/// <summary>
	/// Queued containers are sent once RenderPlayer and its loader have set their statics.
	/// </summary>
	public virtual void Update() {
		if (pending.Length > 0 && RenderPlayer.renderPlayer && RenderPlayer.assetBundleLoader) {
			AssetBundleContainer[] requests = pending;
			pending = new AssetBundleContainer[0];
			for (int i = 0; i < requests.Length; i++)
				RenderPlayer.renderPlayer.NewAssetBundleLoadRequest(requests[i]);
		}
	}
}
