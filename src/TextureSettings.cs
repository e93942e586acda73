using System;

/// <summary>
/// Background texture of a 3D label (its settings type; nothing reads its values).
/// </summary>
[Serializable]
public class TextureSettings {
}
