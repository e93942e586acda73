/// <summary>
/// Stages of loading one language, in the order LanguageData runs them.
/// </summary>
public enum PendingLanguageDataLoadStage {
	None,
	DbinitLang,
	XMLDataLang,
	ServiceLang,
	Flag,
	Done
}
