/*
 * In edit mode, gives this collider object its parent FootstepZone's material and the name
 * "collider_" plus the zone name. In play mode it hides the renderer, so only the collider acts.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class FootstepCollider : MonoBehaviour
{
    public void Awake()
    {
        Renderer ownRenderer = GetComponent<Renderer>();

        if (!Application.isPlaying)
        {
            if (ownRenderer && transform.parent)
            {
                FootstepZone zone = transform.parent.gameObject.GetComponent<FootstepZone>();
                if (zone)
                {
                    ownRenderer.sharedMaterial = zone.zoneMaterial;
                    gameObject.name = "collider_" + zone.zoneName;
                }
            }
        }
        else if (ownRenderer)
        {
            ownRenderer.enabled = false;
        }
    }
}
