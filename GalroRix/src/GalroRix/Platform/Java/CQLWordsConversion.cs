/*
 * Translates query keywords between the original NDepend vocabulary and the Java one, using three
 * static dictionaries that the static constructor builds once: a forward map, a reverse map
 * obtained by inverting it, and a set of words Java cannot express. Forward conversion drops
 * unsupported words by returning null, translates mapped words and passes every other word through
 * unchanged. Reverse conversion passes unknown words through in the same way. The remaining
 * members give fixed strings and option lists for intellisense and search menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeQuery;
using NDepend.Platform;
using NDepend.CodeModel;
using NDepend.Base;

namespace GalroRix.Platform.Java
{
   // The aim of this class is to convert CQL origianl words used on NDepend.
   // For example to replace IsClass to IsJavaClass on GalroRix.
   // The goal is to ease learning process for new GalroRix users.

   class CQLWordsConversion : ICodeQueryWordsConversion
   {
      #region Private Fields

      /// <summary>
      /// Keys are original words and values are Java words; every value must be unique, because the
      /// reverse map is built by inverting this one.
      /// </summary>
      private static readonly IDictionary<string, string> s_DicoOriginalToPlatformSpecific;
      /// <summary>
      /// Derived entirely from the forward map, so it is only edited by editing that map.
      /// </summary>
      private static readonly IDictionary<string, string> s_DicoPlatformSpecificToOriginal;
      /// <summary>
      /// Used as a set: only the keys matter and every value is null.
      /// </summary>
      private static readonly IDictionary<string, Object> s_DicoOriginalNotSupported;

      #endregion

      #region CQL Conversion & Specific Intellisense data structures

      public bool NeedToConvertToPlatformSpecificCQL
      {
         // Always true, which tells the caller that the conversion methods must be applied.
         get{ return true; }
      }

      public string AssemblyStringForIntellisense
      {
         // The quotes are part of the returned text, matching the quoted tokens handled in
         // KindOfCodeElementSupportedForIntellisense.
         get{ return "\"jar\""; }
      }

      /// <summary>
      /// Each pair is display text followed by the query keyword it inserts; a new list is built on
      /// every read, in the order the entries are added.
      /// </summary>
      public IList<Pair<string, string>> SearchByVisibilityOptions
      {
         get
         {
            IList<Pair<string, string>> result = new List<Pair<string, string>>();
            IList<Pair<string, string>> sorted = new List<Pair<string, string>>();
            sorted.Add(new Pair<string, string>("are public", "IsPublic"));
            sorted.Add(new Pair<string, string>("are protected", "IsProtected"));
            sorted.Add(new Pair<string, string>("are private", "IsPrivate"));
            sorted.Add(new Pair<string, string>("could be declared as protected", "CouldBeProtected"));
            sorted.Add(new Pair<string, string>("could be declared as private", "CouldBePrivate"));
            return sorted;
         }
      }
      public IList<Pair<string, string>> SearchByFieldMutabilityOptions
      {
         get
         {
            IList<Pair<string, string>> result = new List<Pair<string, string>>();
            IList<Pair<string, string>> sorted = new List<Pair<string, string>>();
            sorted.Add(new Pair<string, string>("are immutable", "IsImmutable"));
            // The leading ! negates the keyword, so this option matches the complement of the
            // first one.
            sorted.Add(new Pair<string, string>("are mutable", "!IsImmutable"));
            // Combines two keywords with AND, so an option can hold a whole condition rather than
            // a single word.
            sorted.Add(new Pair<string, string>("are immutable could be marked as read-only", "IsImmutable AND !IsReadOnly"));
            return sorted;
         }
      }
      public IList<Pair<string, string>> SearchByTypeMutabilityOptions
      {
         get
         {
            IList<Pair<string, string>> result = new List<Pair<string, string>>();
            IList<Pair<string, string>> sorted = new List<Pair<string, string>>();
            sorted.Add(new Pair<string, string>("are immutable", "IsImmutable"));
            sorted.Add(new Pair<string, string>("are mutable", "!IsImmutable"));
            return sorted;
         }
      }
      #endregion

      /// <summary>
      /// Runs once, before the first use of the type. Dictionary.Add throws on a duplicate key, so
      /// a repeated entry in any table makes the type fail to initialise.
      /// </summary>
      static CQLWordsConversion()
      {
         ////////////////////////////////////////////////////////////////////////////
         #region OriginalToPlatformSpecific

         s_DicoOriginalToPlatformSpecific = new Dictionary<string, string>();

         // Type
         s_DicoOriginalToPlatformSpecific.Add("IsAnnotationClass", "IsAnnotationClass");

         // Renamed entries change the word, for example ProjectLevel becomes JarLevel and AsmCe
         // becomes JarCe.
         s_DicoOriginalToPlatformSpecific.Add("ProjectLevel", "JarLevel");
         // Identity entries leave the word unchanged in both directions, but they still take part
         // in the uniqueness rule for values.
         s_DicoOriginalToPlatformSpecific.Add("PackageLevel", "PackageLevel");
         s_DicoOriginalToPlatformSpecific.Add("PackageCa", "PackageCa");
         s_DicoOriginalToPlatformSpecific.Add("PackageCe", "PackageCe");
         s_DicoOriginalToPlatformSpecific.Add("AsmCe", "JarCe");
         s_DicoOriginalToPlatformSpecific.Add("AsmCa", "JarCa");

         s_DicoOriginalToPlatformSpecific.Add("IsInFrameworkProject", "IsInTierJar");
         s_DicoOriginalToPlatformSpecific.Add("IsFrameworkProject", "IsTierJar");
         s_DicoOriginalToPlatformSpecific.Add("ContainsPackageDependencyCycle", "ContainsPackageDependencyCycle");

         s_DicoOriginalToPlatformSpecific.Add("IsSealed", "IsFinal");
         s_DicoOriginalToPlatformSpecific.Add("IsObsolete", "IsDeprecated");
         s_DicoOriginalToPlatformSpecific.Add("BecameObsolete", "BecameDeprecated");
         s_DicoOriginalToPlatformSpecific.Add("NbPackages", "NbPackages");

         // Java Non Ambiguous
         s_DicoOriginalToPlatformSpecific.Add("IsStructure", "IsAnonymous");
         // Both forward and reverse lookups use these pairs, so IsNative converts back to
         // IsVirtual.
         s_DicoOriginalToPlatformSpecific.Add("IsVirtual", "IsNative");
         s_DicoOriginalToPlatformSpecific.Add("IsOperator", "IsSynchronized");

         #endregion
         ////////////////////////////////////////////////////////////////////////////

         s_DicoPlatformSpecificToOriginal = new Dictionary<string, string>(s_DicoOriginalToPlatformSpecific.Count);
         // Inverts each pair, for example JarCa becomes a key mapping back to AsmCa; two originals
         // with the same Java word would throw here.
         foreach (KeyValuePair<string, string> pair in s_DicoOriginalToPlatformSpecific)
            s_DicoPlatformSpecificToOriginal.Add(pair.Value, pair.Key);

         s_DicoOriginalNotSupported = new Dictionary<string, object>();

         

         // Not supported in .Net and neither in Java.
         s_DicoOriginalNotSupported.Add("IsProtectedOrInternal", null);
         s_DicoOriginalNotSupported.Add("IsProtectedAndInternal", null);

         s_DicoOriginalNotSupported.Add("IsLiteral", null);
         s_DicoOriginalNotSupported.Add("IsIndexerGetter", null);
         s_DicoOriginalNotSupported.Add("IsIndexerSetter", null);
         s_DicoOriginalNotSupported.Add("IsEventAdder", null);
         s_DicoOriginalNotSupported.Add("IsEventRemover", null);
         s_DicoOriginalNotSupported.Add("IsEventDelegateObject", null);
         s_DicoOriginalNotSupported.Add("IsDelegate", null);


         // no 'protected internal' modifier in java
         s_DicoOriginalNotSupported.Add("CouldBeInternalProtected", null);
         // no 'explicit implementation' of an interface in java
         s_DicoOriginalNotSupported.Add("IsExplicitInterfaceImpl", null);

         // no implicit cast or implict operator in java
         s_DicoOriginalNotSupported.Add("IsUsingBoxing", null);
         s_DicoOriginalNotSupported.Add("IsUsingUnboxing", null);

         // there is on pinning in java
         s_DicoOriginalNotSupported.Add("IsUsingPinning", null);
         s_DicoOriginalNotSupported.Add("IsUsingPointers", null);

         // PInvoke is implemented in C#, not java
         s_DicoOriginalNotSupported.Add("IsPInvokeImpl", null);
         
         s_DicoOriginalNotSupported.Add("IsSpecialName", null);

         s_DicoOriginalNotSupported.Add("CouldBeInternal", null);
      }

      /// <summary>
      /// Does some small translations from the original NDepend's cql words to the Java's words
      /// </summary>
      public string FromOriginalToPlatformSpecific(string cqlWordOriginal)
      {
         // The unsupported check comes before the map lookup, so a word listed in both tables is
         // still dropped.
         if (s_DicoOriginalNotSupported.ContainsKey(cqlWordOriginal))
         {
            return null; // Means it's just skipped.
         }

         string platformXXX;
         if (s_DicoOriginalToPlatformSpecific.TryGetValue(cqlWordOriginal, out platformXXX))
            return platformXXX;

         // Unknown words are returned as given; IsPublic, for example, comes back unchanged.
         return cqlWordOriginal;
      }

      public List<string> FromOriginalToPlatformSpecific(List<string> listOfCQLWordOriginal)
      {
         List<string> result = new List<string>();
         foreach (string cqlWordOriginal in listOfCQLWordOriginal)
         {
            // Reuses the single-word conversion and skips its null results, so the list keeps its
            // order but can shrink: IsSealed, IsDelegate, IsPublic gives IsFinal, IsPublic.
            string platformXXX = FromOriginalToPlatformSpecific(cqlWordOriginal);
            if (platformXXX != null)
               result.Add(platformXXX);
         }
         return result;
      }

      /// <summary>
      /// From specific cql word to the 'original NDepend' cql  word
      /// </summary>
      public string FromPlatformSpecific2Original(string cqlWordPlatformSpecific)
      {
         string originalXXX;
         // Unsupported words never enter the reverse map, so they come back unchanged here.
         if (s_DicoPlatformSpecificToOriginal.TryGetValue(cqlWordPlatformSpecific, out originalXXX))
            return originalXXX;

         return cqlWordPlatformSpecific;
      }

      /// <summary>
      /// The quote characters are part of each case label, so only quoted tokens match; an unquoted
      /// assembly is returned as is.
      /// </summary>
      public string KindOfCodeElementSupportedForIntellisense(string strIn)
      {
         switch (strIn)
         {
            case "\"assembly\"": return "\"jar\"";
            case "\"ANTMF\"": return "\"JNTMF\"";
            case "\"ANTM\"": return "\"JNTM\"";
            default: return strIn;
         }
      }
   }
}
