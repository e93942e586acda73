/// <summary>
/// How kEvents delivers an event to a registered receiver: to the object itself, or to the object
/// and all of its children.
/// </summary>
public enum MessageSendingMethod {
	Send,
	Broadcast
}
