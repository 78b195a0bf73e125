namespace NDepend.Helpers {
   /// <summary>Helper extension methods; their implementation is set by NDependServicesProvider.</summary>
   public static class ExtensionMethodsHelpers {
      internal interface IExtensionMethodsHelpers { }
      internal static IExtensionMethodsHelpers s_ExtensionMethodsDelegatedImpl;
   }
}

namespace NDepend.Issue {
   /// <summary>Issue extension methods; their implementation is set by NDependServicesProvider.</summary>
   public static class ExtensionMethodsIssue {
      internal interface IExtensionMethodsIssue { }
      internal static IExtensionMethodsIssue s_ExtensionMethodsDelegatedImpl;
   }
}

namespace NDepend.Analysis {
   /// <summary>Failure extension methods; their implementation is set by NDependServicesProvider.</summary>
   public static class ExtensionMethodsFailure {
      internal interface IExtensionMethodsFailure { }
      internal static IExtensionMethodsFailure s_ExtensionMethodsDelegatedImpl;
   }
}
