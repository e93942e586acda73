using UnityEngine;
using System;

/// <summary>
/// The marker shown where the first-person camera walks after a click on the floor. Create makes
/// the marker object (from arrowPrefab when set); MoveTo shows it at a point; Hide removes it, at
/// once or fading out at fadingSpeed.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Objects/FpsClickArrow")]
public class kFpsClickArrow : MonoBehaviour {

	public GameObject arrowPrefab;
	public float fadingSpeed = 2f;

	private GameObject arrow;
	private kCameraFirstPerson attachedCamera;
	private float alpha;
	private bool fading;

	public virtual void Create() {
		arrow = arrowPrefab ? (GameObject)Instantiate(arrowPrefab) : new GameObject("Fps Click Arrow");
		arrow.name = "Fps Click Arrow";
		arrow.transform.parent = transform;
		arrow.SetActive(false);
	}

	public virtual void Update() {
		if (fading && arrow) {
			alpha -= Time.deltaTime * fadingSpeed;
			if (alpha <= 0) {
				alpha = 0;
				fading = false;
				arrow.SetActive(false);
			}
			SetAlpha(alpha);
		}
	}

	public virtual void AttachToCamera(kCameraFirstPerson camera) {
		attachedCamera = camera;
		if (arrow) {
			int layer = camera.GetFirstCullingLayer();
			arrow.layer = layer > -1 ? layer : camera.gameObject.layer;
		}
	}

	public virtual void DetachFromCamera() {
		attachedCamera = null;
		Hide(false);
	}

	public virtual bool IsAttached() {
		return attachedCamera != null;
	}

	public virtual void MoveTo(Vector3 position) {
		if (!arrow) return;
		arrow.transform.position = position;
		fading = false;
		alpha = 1;
		SetAlpha(alpha);
		arrow.SetActive(true);
	}

	public virtual void Hide(bool withFading) {
		if (!arrow) return;
		if (withFading && arrow.activeSelf) {
			fading = true;
		} else {
			fading = false;
			arrow.SetActive(false);
		}
	}

	private void SetAlpha(float value) {
		Renderer[] renderers = arrow.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++) {
			Color color = renderers[i].material.color;
			color.a = value;
			renderers[i].material.color = color;
		}
	}
}
