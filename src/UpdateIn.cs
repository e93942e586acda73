/// <summary>
/// The frame step a per-frame job runs in.
/// </summary>
public enum UpdateIn {
	Update
}
