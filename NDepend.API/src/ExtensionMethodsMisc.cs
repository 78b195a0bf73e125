using NDepend.CodeModel;
using NDepend.Issue;
using NDepend.ReservedLowLevel;

namespace NDepend.CodeModel {
   /// <summary>
   /// Extension methods giving a code base's default just-my-code view and issues.
   /// </summary>
   public static class ExtensionMethodsMisc {
      internal interface IExtensionMethodsMisc {
         ICodeBaseView GetDefaultJustMyCode(ICodeBase codeBase);
         IIssuesSet GetDefaultIssuesSet(ICodeBase codeBase);
         IIssuesSetDiff GetDefaultIssuesSetDiff(ICodeBase codeBase);
      }

      internal static IExtensionMethodsMisc s_ExtensionMethodsDelegatedImpl;

      /// <summary>Gets the just-my-code view computed by the default JustMyCode queries.</summary>
      public static ICodeBaseView GetDefaultJustMyCode(this ICodeBase codeBase) {
         APIInitializer.EnsureAPIInitialized();
         return s_ExtensionMethodsDelegatedImpl.GetDefaultJustMyCode(codeBase);
      }

      /// <summary>Gets the issues computed by the default rules on <paramref name="codeBase"/>.</summary>
      public static IIssuesSet GetDefaultIssuesSet(this ICodeBase codeBase) {
         APIInitializer.EnsureAPIInitialized();
         return s_ExtensionMethodsDelegatedImpl.GetDefaultIssuesSet(codeBase);
      }

      /// <summary>Gets the issues difference with the baseline of <paramref name="codeBase"/>.</summary>
      public static IIssuesSetDiff GetDefaultIssuesSetDiff(this ICodeBase codeBase) {
         APIInitializer.EnsureAPIInitialized();
         return s_ExtensionMethodsDelegatedImpl.GetDefaultIssuesSetDiff(codeBase);
      }
   }
}
