using System;

/// <summary>
/// The chemistry game's one-shot commands (inspector or remote): each flag runs its command in the
/// next Update and is cleared.
/// </summary>
[Serializable]
public class ChemGameControlClass {
	public bool reset;
	public bool play;
	public bool stop;
	public bool end;
}
