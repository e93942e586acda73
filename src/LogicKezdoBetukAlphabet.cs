using System;

/// <summary>
/// The alphabet's first letters game; a quiz logic on its data XML child.
/// </summary>
[Serializable]
public class LogicKezdoBetukAlphabet : Logic {
}
