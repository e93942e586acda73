/*
 * A per-object 3D text component whose settings are plain serialized fields. Its Awake, Update and
 * Main are empty, so this class never reads or applies them itself. Text3DGlobalSettings holds
 * matching values with override flags.
 */
using UnityEngine;
using System;

[Serializable]
[AddComponentMenu("Accessories/Dummy/Text3D")]
public class Text3D : MonoBehaviour {
	
	public bool loadFromXML;
	
	public float bendValue									= 0;
	public TextModeExclusion excludedFrom					= TextModeExclusion.None;
	public bool facing;
	public bool facingParented;
	public bool facingYAxisOnly;
	public UpdateIn facingUpdateIn							= UpdateIn.Update;
	public FadeDistance3D fadeDistance;
	public bool hasTexture;
	public string hint										= String.Empty;
	public float hintMaxWidth								= 350;
	public bool hintShowWhenAnimated						= true;
	public float hintUptime;
	public bool isTrigger;
	/// <summary>
	/// Starts as an empty array rather than null, so loops over lines need no null check.
	/// </summary>
	public Line[] lines										= new Line[0];
	public Color textColor									= Color.white;
	public Color textureColor								= new Color( 0.5f, 0.5f, 0.5f, 0.5f );
	
	public TextureSettings textureSettings;
	public bool shadow;
	public Color shadowColor								= Color.black;
	/// <summary>
	/// The default shadow offset is 0.4 on x and y and 0 on z.
	/// </summary>
	public Vector3 shadowOffset								= new Vector3( 0.4f, 0.4f, 0 );
	public bool translatable								= true;
	public bool visible										= true;
	public int XMLChildren1;
	public int XMLChildren2;
	
	public bool ignoreGlobalSettings;
	
	public virtual void Awake() { }
	
	public virtual void Update() { }
	
	public virtual void Main() { }
	
}
