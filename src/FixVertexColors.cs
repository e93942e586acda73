using UnityEngine;

/// <summary>
/// Add this script to a model if you display the model and nothing else
/// (I made it for Retinas and FlyCameras but it works with all models) 
/// the displayed model or part of the model has to have a Mesh Filter Component
/// </summary>

[System.Serializable]
[ExecuteInEditMode]
[AddComponentMenu("Mesh/FixVertexColors")]
public class FixVertexColors : MonoBehaviour
{
	/// <summary>
	/// Inspector toggle: setting it true reruns FixColors once on the next Update, then it clears
	/// itself.
	/// </summary>
	public bool fix = false;
	
	public virtual void Awake()
    {
        FixColors();
    }
	
    public virtual void Update()
    {
        if (fix == true)
        {
            fix = false;
            FixColors();
        }
    }
	
    public virtual void FixColors()
    {
        Color[] colors = null;
        Mesh mesh = null;

        if (gameObject.GetComponent(typeof(MeshFilter)))
            mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).sharedMesh;

        else if (gameObject.GetComponent(typeof(SkinnedMeshRenderer)))
            mesh = ((SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer))).sharedMesh;

        // One white entry per vertex, so the colors array always matches the vertex count the mesh
        // expects.
        colors = new Color[mesh.vertices.Length];

        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = new Color(1f, 1f, 1f, 1f);
        }

        // Writes to the shared mesh, so every object using this mesh gets the white colors too.
        mesh.colors = colors;
    }
}
