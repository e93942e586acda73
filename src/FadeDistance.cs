using System;

/// <summary>
/// Distance fading of a 2D label (its settings type; nothing reads its values).
/// </summary>
[Serializable]
public class FadeDistance {
}
