/*
 * Static extension methods for query text, in two groups. The string helpers (AllowNoMatch,
 * FromProject and the Match methods) first call APIInitializer.EnsureAPIInitialized and then
 * forward their arguments to the object held in s_ExtensionMethodsDelegatedImpl, returning its
 * string unchanged. The usage predicates on IUsed, IUser, IType, IMethod, IField and
 * IAnnotationTarget compute nothing: each one throws a NotImplementedException built by one shared
 * helper, with a message that names the method. So only the string helpers hold any state, and
 * that state is the single static field they all read.
 */
namespace NDepend.Reserved.CQLinq
{
   public static class ExtensionMethodsCQLinqDependency
   {
      /// <summary>
      /// The one shared implementation behind every string helper. Nothing in this class assigns
      /// it, so if it is still null after EnsureAPIInitialized returns, each forwarding call fails
      /// with a NullReferenceException.
      /// </summary>
      internal static IExtensionMethodsCQLinqDependency s_ExtensionMethodsDelegatedImpl;

      #region AllMatches

      /// <summary>
      /// The initialization call must come before the field is read, because the read happens in
      /// the same expression right after it. The string goes to the implementation unchanged, and
      /// whatever it returns, null included, is passed back to the caller.
      /// </summary>
      public static string AllowNoMatch (this string codeElementName)
      { NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized (); return s_ExtensionMethodsDelegatedImpl.AllowNoMatch(codeElementName); }

      #endregion

      #region FromProject

      /// <summary>
      /// <b>List members from the project.</b> Should be used in conjuction with methods <see cref="ExtensionMethodsCQLinqDependency.MatchProject"/>, 
      /// <see cref="ExtensionMethodsCQLinqDependency.MatchPackage"/>, <see cref="ExtensionMethodsCQLinqDependency.MatchType"/> and <see cref="ExtensionMethodsCQLinqDependency.MatchMethod"/>.
      /// </summary>
      public static string FromProject (this string codeElementName, string assemblyName)
      { NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized (); return s_ExtensionMethodsDelegatedImpl.FromProject(codeElementName, assemblyName); }

      #endregion

      #region Matches
      
      /// <summary>
      /// <b>The name is maybe specified as a .NET regex pattern.</b> For example MatchProject(@"\.UI$")" will return assemblies Presentation.UI and BusinessLogic.UI.<para></para>
      /// Should be used in conjuction with methods <see cref="ExtensionMethodsCQLinqDependency.FromProject"/> and <see cref="ExtensionMethodsCQLinqDependency.IsUsedByProject"/>.
      /// </summary>
      public static string MatchProject (this string assemblyName)
      { NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized (); return s_ExtensionMethodsDelegatedImpl.MatchProject(assemblyName); }

      /// <summary>
      /// <b>The name is maybe specified as a .NET regex pattern.</b> For example MatchPackage(@"^My")", @"^Foo.Bar$" or @"Core" will return packages MyProject.MyApp, Foo.Bar, Core.<para></para>
      /// Should be used in conjuction with methods <see cref="ExtensionMethodsCQLinqDependency.FromProject"/> and <see cref="ExtensionMethodsCQLinqDependency.IsUsedByPackage"/>.
      /// </summary>
      public static string MatchPackage (this string namespaceName)
      { NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized (); return s_ExtensionMethodsDelegatedImpl.MatchPackage(namespaceName); }

      /// <summary>
      /// <b>The name is maybe specified as a .NET regex pattern.</b> For example MatchType(@"\.Controllers\.")" will return the 2 classes Controllers.CustomerController and Controllers.ProductsController.<para></para>
      /// Should be used in conjuction with methods <see cref="ExtensionMethodsCQLinqDependency.FromProject"/> and <see cref="ExtensionMethodsCQLinqDependency.IsUsedByType"/>.
      /// </summary>
      public static string MatchType (this string typeFullName)
      { NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized (); return s_ExtensionMethodsDelegatedImpl.MatchType(typeFullName); }

      /// <summary>
      /// <b>The name is maybe specified as a .NET regex pattern.</b> For example MatchMethod(@"^Query")" will return all methods whose name start with the string "Query".<para></para>
      /// Should be used in conjuction with methods <see cref="ExtensionMethodsCQLinqDependency.FromProject"/> and <see cref="ExtensionMethodsCQLinqDependency.IsUsedByMethod"/>.
      /// </summary>
      public static string MatchMethod (this string methodFullName)
      { NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized (); return s_ExtensionMethodsDelegatedImpl.MatchMethod(methodFullName); }

      /// <summary>
      /// <b>The name is maybe specified as a .NET regex pattern.</b><para></para>
      /// Should be used in conjuction with method <see cref="ExtensionMethodsCQLinqDependency.IsUsingField"/>.
      /// </summary>
      public static string MatchField (this string fieldFullName)
      { NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized (); return s_ExtensionMethodsDelegatedImpl.MatchField(fieldFullName); }

      #endregion

      #region CQL Usage methods

      /// <summary>
      /// Opening text of every usage-method exception message. The trailing \r\n makes USE_INSTEAD
      /// start on its own line.
      /// </summary>
      internal const string DONT_LINK = "Don't use the namespace NDepend.Reserved.CQLinq reserved exclusively for usage in CQLinq editor and for CQLinq string queries.\r\n";

      /// <summary>
      /// Verbatim string, so each doubled quote becomes a single quote in the message. It ends with
      /// "ExtensionMethodsCQLinqDependency." and has no trailing space, so the method name appended
      /// next completes a qualified name.
      /// </summary>
      internal const string USE_INSTEAD = @"Find code elements by name like in Methods.WithFullName""XXX"", combined with a method of IUser, IUsed or ExtensionMethodsSequenceUsage, instead of calling ExtensionMethodsCQLinqDependency.";

      /// <summary>
      /// Returns the exception instead of throwing it, so each caller writes "throw" itself.
      /// Because the throw is a statement in the caller, the compiler accepts the bool and ushort?
      /// methods as complete without a return statement.
      /// </summary>
      private static System.NotImplementedException UsageActionNotImplementedUseIStatefullCallBuilder(string usageActionName)
      {
         // The text is built in a fixed order. For "IsUsing" the message ends with "...instead of
         // calling ExtensionMethodsCQLinqDependency.IsUsing(string)".
         System.Text.StringBuilder sb = new System.Text.StringBuilder();
         sb.Append(DONT_LINK);
         sb.Append(USE_INSTEAD);
         sb.Append(usageActionName);
         // The suffix is always "(string)", because every caller takes exactly one string after
         // its receiver.
         sb.Append("(string)");

         // A new exception is created on each call, so there is no shared instance whose stack
         // trace could be overwritten.
         return new System.NotImplementedException(sb.ToString());
      }

      #region IUsed methods

      /// <summary>
      /// Every IUsed method throws no matter what its arguments are. The receiver is never
      /// dereferenced, so even a null usedCodeElement gives the NotImplementedException and not a
      /// NullReferenceException.
      /// </summary>
      public static bool IsUsedBy(this NDepend.CodeModel.IUsed usedCodeElement,
                                  string userCodeElementFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsedBy"); }

      public static bool IsUsedByProject(this NDepend.CodeModel.IUsed usedCodeElement,
                                  string userProjectName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsedByProject"); }

      public static bool IsUsedByPackage(this NDepend.CodeModel.IUsed usedCodeElement,
                                  string userPackageName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsedByPackage"); }

      public static bool IsUsedByType(this NDepend.CodeModel.IUsed usedCodeElement,
                                  string userTypeFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsedByType"); }

      public static bool IsUsedByMethod(this NDepend.CodeModel.IUsed usedCodeElement,
                                  string userMethodFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsedByMethod"); }


      /// <summary>
      /// The ushort? return type only fixes the signature. No depth value, not even null, is ever
      /// produced, because the body always throws.
      /// </summary>
      public static ushort? DepthOfIsUsedBy(this NDepend.CodeModel.IUsed usedCodeElement,
                                  string userCodeElementFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("DepthOfIsUsedBy"); }

      /// <summary>
      /// Like IsUsedBy, this never inspects the graph. The name passed to the helper must match the
      /// method's own name so the message points at the right call.
      /// </summary>
      public static bool IsIndirectlyUsedBy(this NDepend.CodeModel.IUsed usedCodeElement,
                                  string userCodeElementFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsIndirectlyUsedBy"); }

      #endregion
      #region IUser methods

      /// <summary>
      /// The IUser methods mirror the IUsed group in the other direction and share its behaviour:
      /// each one throws at once and ignores both its receiver and its name string.
      /// </summary>
      public static bool IsUsing(this NDepend.CodeModel.IUser userCodeElement,
                                  string usedCodeElementFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsing"); }


      public static bool IsUsingProject(this NDepend.CodeModel.IUser userCodeElement,
                                  string usedProjectName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsingProject"); }

      public static bool IsUsingPackage(this NDepend.CodeModel.IUser userCodeElement,
                                  string usedPackageName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsingPackage"); }

      public static bool IsUsingType(this NDepend.CodeModel.IUser userCodeElement,
                                  string usedTypeFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsingType"); }

      public static bool IsUsingMethod(this NDepend.CodeModel.IUser userCodeElement,
                                  string usedMethodFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsingMethod"); }

      public static bool IsUsingField(this NDepend.CodeModel.IUser userCodeElement,
                                  string usedFieldFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsUsingField"); }


      /// <summary>
      /// Declared as ushort? to mirror DepthOfIsUsedBy. It always throws, so a caller can never
      /// observe null.
      /// </summary>
      public static ushort? DepthOfIsUsing(this NDepend.CodeModel.IUser userCodeElement,
                                  string usedCodeElementFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("DepthOfIsUsing"); }

      public static bool IsIndirectlyUsing(this NDepend.CodeModel.IUser userCodeElement,
                                  string usedCodeElementFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IsIndirectlyUsing"); }

      #endregion
      #region IType methods

      /// <summary>
      /// The IType group throws the same way. DepthOfDeriveFrom, DeriveFrom and Implement each pass
      /// their own name to the helper.
      /// </summary>
      public static ushort? DepthOfDeriveFrom(this NDepend.CodeModel.IType type,
                                                               string baseClassFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("DepthOfDeriveFrom"); }
      public static bool DeriveFrom(this NDepend.CodeModel.IType type,
                                                               string baseClassFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("DeriveFrom"); }
      public static bool Implement(this NDepend.CodeModel.IType type,
                                                               string interfaceFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("Implement"); }

      #endregion
      #region IMethod methods

      /// <summary>
      /// The IMethod group follows the plain, Indirectly and DepthOf pattern for AssignField and
      /// CreateA. All of them throw before any work is done.
      /// </summary>
      public static bool ReturnTypeIs(this NDepend.CodeModel.IMethod method,
                                                               string returnTypeFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("ReturnTypeIs"); }


      public static bool AssignField(this NDepend.CodeModel.IMethod method,
                                                               string assignedFieldFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("AssignField"); }
      public static bool IndirectlyAssignField(this NDepend.CodeModel.IMethod method,
                                                               string assignedFieldFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IndirectlyAssignField"); }
      public static ushort? DepthOfAssignField(this NDepend.CodeModel.IMethod method,
                                                               string assignedFieldFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("DepthOfAssignField"); }

      public static bool CreateA(this NDepend.CodeModel.IMethod method,
                                                               string createdTypeFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("CreateA"); }
      public static bool IndirectlyCreateA(this NDepend.CodeModel.IMethod method,
                                                               string createdTypeFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("IndirectlyCreateA"); }
      public static ushort? DepthOfCreateA(this NDepend.CodeModel.IMethod method,
                                                               string createdTypeFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("DepthOfCreateA"); }

      #endregion
      #region IField methods

      /// <summary>
      /// Single IField predicate. It throws like the others, whatever field or type name it is
      /// given.
      /// </summary>
      public static bool FieldTypeIs(this NDepend.CodeModel.IField field,
                                                               string fieldTypeFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("FieldTypeIs"); }


      #endregion
      #region IAnnotationTarget methods

      /// <summary>
      /// The receiver parameter is named for attributes but typed IAnnotationTarget. The method
      /// throws without reading either argument.
      /// </summary>
      public static bool HasAnnotation(this NDepend.CodeModel.IAnnotationTarget attributeTargetCodeElement,
                                                               string attributeTypeFullName) { throw UsageActionNotImplementedUseIStatefullCallBuilder("HasAnnotation"); }


      #endregion

      #endregion

      #region IExtensionMethodsCQLinqDependency
      /// <summary>
      /// Contract behind s_ExtensionMethodsDelegatedImpl. It has one member for each forwarding
      /// string helper and none for the throwing predicates. Adding a new forwarding helper needs a
      /// matching member here and in the implementing class.
      /// </summary>
      internal interface IExtensionMethodsCQLinqDependency
      {
         string AllowNoMatch(string codeElementName);

         /// <summary>
         /// The parameter order matches the public FromProject: the element name first, then the
         /// assembly name.
         /// </summary>
         string FromProject(string codeElementName, string assemblyName);

         string MatchProject(string assemblyName);

         string MatchPackage (string namespaceName);
         string MatchType (string typeFullName);
         string MatchMethod (string methodFullName);

         /// <summary>
         /// MatchField is the last forwarded member. Its public counterpart, like all the others,
         /// calls it only after initialization.
         /// </summary>
         string MatchField (string fieldFullName);
      }
      #endregion
   }
}
