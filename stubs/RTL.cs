// Stand-in for the right-to-left text library's namespaces RTLService and RTLLanguage. The project only imports them
// ("using RTLService;", "using RTLLanguage;") and uses nothing from them. A namespace with no type in it doesn't exist
// in the compiled assembly, so each gets one internal placeholder type to make the using directives valid.
namespace RTLService {
	internal static class RTLServicePlaceholder { }
}

namespace RTLLanguage {
	internal static class RTLLanguagePlaceholder { }
}
