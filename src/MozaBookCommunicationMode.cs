/// <summary>
/// How the service talks to the book application: ExternalService sends parameter data,
/// InternalService sends JSON messages through kEvents, Off sends nothing.
/// </summary>
public enum MozaBookCommunicationMode {
	Off,
	ExternalService,
	InternalService
}
