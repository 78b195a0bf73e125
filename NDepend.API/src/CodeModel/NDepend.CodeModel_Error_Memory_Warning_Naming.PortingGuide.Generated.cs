/*
 * Extension methods filter sequences of code elements by one of three string properties: Name,
 * FullName or SimpleName. Each property gets the same seven filters: exact equality, membership in
 * a list of names, non-membership, a regex match, and a wildcard match against one pattern, any of
 * several patterns, or none of them. Every public method first calls EnsureAPIInitialized,
 * enumerates the input once, and returns a filled array that keeps the input order, so results are
 * computed eagerly rather than lazily. Regex and wildcard predicates come from the shared static
 * s_ExtensionMethodsDelegatedImpl, which must hold an implementation before any of those filters
 * run.
 */
using System.Linq;

namespace NDepend.CodeModel
{
  // NDepend.CodeModel.ExtensionMethodsNaming
  public static class ExtensionMethodsNaming
  {
    /// <summary>
    /// Contract for building string predicates from a pattern. The regex builder reports failure
    /// through its bool result and a reason string. The wildcard builder returns its predicate
    /// directly and has no failure channel.
    /// </summary>
    internal interface IExtensionMethodsNaming
    {
      /// <summary>
      /// When this returns false, every caller here throws ArgumentException with failureReason
      /// appended, and never uses the predicate. The predicate is only applied after a true result.
      /// </summary>
      bool TryBuildRegexMatch(string regexString, out System.Predicate<string> predicate, out string failureReason);
      /// <summary>
      /// The single pattern passed here is not null-checked by the callers. Only the extra patterns
      /// in the params arrays are checked before they reach this builder.
      /// </summary>
      System.Predicate<string> BuildWildcardMatch(string wildcardPatternString);
    } // interface IExtensionMethodsNaming

    /// <summary>
    /// Shared by every Like and WildcardMatch filter, which call through it without a null check.
    /// Its starting value is null, so it must be assigned before those filters run, or they throw
    /// NullReferenceException. The equality, In and NotIn filters never touch it.
    /// </summary>
    internal static IExtensionMethodsNaming s_ExtensionMethodsDelegatedImpl = null;

    /// <summary>
    /// Sets when the In and NotIn filters switch from a linear scan to a hash set. WithNameIn
    /// compares the extra-name count with 6 (7 - 1), and the other In and NotIn filters compare it
    /// with 5 (7 - 2). Because the first name counts too, the hash set is used from 7 strings in
    /// all for WithNameIn and from 6 for the others.
    /// </summary>
    private const int SEVERAL_STRING_THRESHOLD_FOR_HASHSET = 7;
    /// <summary>
    /// Passed to the single-string ArgumentNullException constructor in the six WildcardMatchIn and
    /// WildcardMatchNotIn filters. That constructor takes the string as the parameter name.
    /// </summary>
    private const string NAME_WILDCARD_PATTERS_MUST_NOT_CONTAINS_A_NULL_STRING = "Don't allow null wildcard patterns string";

    // Returns true when codeElt has a Name that equals _name_
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithName<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string name) where TCodeElement : class, ICodeElement
    {
      // Ensure API Services are initialized.
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      // The result is buffered in a list, so the whole sequence is read during this call. Elements
      // that appear more than once in seq are each added again.
      var res = new System.Collections.Generic.List<TCodeElement>();

      foreach (var codeElt in seq)
      {
        // String == is an ordinal, case-sensitive comparison. A null name only matches elements
        // whose Name is also null.
        if (!(codeElt.Name == name)) continue;
        res.Add(codeElt);
      }

      // The caller receives an array typed as IEnumerable: a snapshot that later changes to the
      // source do not affect.
      return res.ToArray();
    } // WithName()

    // Returns true when codeElt has a Name which is either
    //   -----> (codeElt.Name == name0)
    //   or any of (codeElt.Name == names[i]) for i = 0 .. names.Length - 1
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithNameIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string name0, params string[] names) where TCodeElement : class, ICodeElement
    {
      // Initialization runs before seq or names is touched, in this and every other filter here.
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // With 6 or more extras the hash path is taken. For example,
      // WithNameIn("A","B","C","D","E","F","G") has names.Length 6, so it builds a 7-entry set,
      // while 5 extras fall to the linear loop. If a null array is passed explicitly as names,
      // reading Length throws NullReferenceException.
      if (names.Length >= SEVERAL_STRING_THRESHOLD_FOR_HASHSET - 1)
      {
        // The set holds name0 plus every non-null extra, and duplicate names collapse into one
        // entry, so each lookup below costs the same however many names were given.
        var namesHashSet = FillHashSet(name0, names);

        foreach (var codeElt in seq)
        {
          // HashSet<string> here uses the default ordinal comparer, so matching agrees with the ==
          // checks in the linear branch for non-null names.
          if (!namesHashSet.Contains(codeElt.Name)) continue;

          res.Add(codeElt);
        }
      }
      else
      {
        // The length is read once, outside the per-element loop.
        int namesLength = names.Length;

        foreach (var codeElt in seq)
        {
          var eltName = codeElt.Name;
          // The first name is tried before the array. The continue after a hit keeps the element
          // from being added a second time by the loop below.
          if (eltName == name0)
          {
            res.Add(codeElt);
            continue;
          }

          // The break after the first equal entry means an element is added once, even when names
          // repeats the same string.
          for (int i = 0; i < namesLength; i++)
          {
            if (eltName == names[i])
            {
              res.Add(codeElt);
              break;
            }
          }
        }
      }

      return res.ToArray();
    } // WithNameIn()

    // Returns true when codeElt has a Name which is neither
    //   -----> (codeElt.Name == name0)
    //   nor any of (codeElt.Name == names[i]) for i = 0 .. names.Length - 1
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithNameNotIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string name0, params string[] names) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // The NotIn hash path starts at 5 extras. For example, name0 plus 5 names gives a 6-entry
      // set, while 4 extras stay on the nested loops.
      if (names.Length >= SEVERAL_STRING_THRESHOLD_FOR_HASHSET - 2)
      {
        var namesHashSet = FillHashSet(name0, names);

        foreach (var codeElt in seq)
        {
          // Logic is inverted from WithNameIn: a hit in the set drops the element, and only names
          // absent from the set are kept.
          if (namesHashSet.Contains(codeElt.Name)) continue;

          res.Add(codeElt);
        }
      }
      else
      {
        int namesLength = names.Length;

        foreach (var codeElt in seq)
        {
          var eltName = codeElt.Name;
          // A match on the first name rejects the element at once, so the array is never scanned
          // for it.
          if (eltName == name0) continue;

          // The found flag records whether any extra name equals the element's Name. The element
          // is kept only if the scan ends with the flag still false.
          bool found = false;
          for (int i = 0; i < namesLength; i++)
          {
            if (eltName == names[i])
            {
              found = true;
              break;
            }
          }
          if (!found)
          {
            res.Add(codeElt);
          }
        }
      }

      return res.ToArray();
    } // WithNameNotIn()

    // Return true when the codeElt Name matches against the Regex regexString
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithNameLike<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string regexString) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();
      System.Predicate<string> predicate;
      var failureReason = "";
      // The empty initial failureReason is always overwritten by the out argument. The regex is
      // built once and then reused for every element.
      if (!s_ExtensionMethodsDelegatedImpl.TryBuildRegexMatch(regexString, out predicate, out failureReason))
      {
        // Thrown before seq is enumerated, so an invalid regex fails even on an empty sequence.
        // The message is prefixed with the method name.
        throw new System.ArgumentException("WithNameLike() " + failureReason);
      }
      foreach (TCodeElement codeElt in seq)
      {
        // Only the Name property is tested. Elements whose Name the predicate rejects are skipped,
        // and the input order is kept.
        if (!predicate(codeElt.Name)) continue;
        res.Add(codeElt);
      }
      return res.ToArray();
    } // WithNameLike()

    // Return true when the codeElt Name matches against the wilcard pattern
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithNameWildcardMatch<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string nameWildcardPattern) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();
      // Built once, before the loop, with no failure check. Whatever the builder does with a bad
      // or null pattern happens here, before enumeration.
      System.Predicate<string> predicate = s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(nameWildcardPattern);
      foreach (TCodeElement codeElt in seq)
      {
        if (!predicate(codeElt.Name)) continue;
        res.Add(codeElt);
      }
      return res.ToArray();
    } // WithNameWildcardMatch()

    // Return true when the codeElt Name matches against at least one wilcard
    // pattern
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithNameWildcardMatchIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string nameWildcardPattern0, params string[] nameWildcardPatterns) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // The first pattern goes straight to the builder, and only the params entries are
      // null-checked. The list starts with one predicate, so predicatesCount is at least 1.
      System.Collections.Generic.IList<System.Predicate<string>> predicates = new System.Collections.Generic.List<System.Predicate<string>>() { s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(nameWildcardPattern0) };
      foreach (var wildcardPattern in nameWildcardPatterns)
      {
        if (wildcardPattern == null)
        {
          // A null extra throws as soon as it is reached, discarding the predicates built so far.
          // seq has not been enumerated at this point.
          throw new System.ArgumentNullException(NAME_WILDCARD_PATTERS_MUST_NOT_CONTAINS_A_NULL_STRING);
        }
        predicates.Add(s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(wildcardPattern));
      }

      // The list is replaced by an array holding the same predicates. The variable keeps its IList
      // type, so indexing and Count work unchanged, and the count is fixed from here on.
      predicates = predicates.ToArray();
      int predicatesCount = predicates.Count;
      foreach (TCodeElement codeElt in seq)
      {
        var name = codeElt.Name;
        // Patterns are tried in the order given, and the first match adds the element and breaks.
        // For example, the name "FooBar" against "Foo*" and "*Bar" matches at i = 0 and is added
        // once, not twice.
        for (int i = 0; i < predicatesCount; i++)
        {
          if (!predicates[i](name)) continue;
          res.Add(codeElt);
          break;
        }
      }
      return res.ToArray();
    } // WithNameWildcardMatchIn()

    // Return true when the codeElt Name does not match against any of the
    // wilcard patterns
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithNameWildcardMatchNotIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string nameWildcardPattern0, params string[] nameWildcardPatterns) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // Same predicate setup as WithNameWildcardMatchIn: the first pattern is unchecked, extras
      // must be non-null, and all predicates are built before enumeration.
      System.Collections.Generic.IList<System.Predicate<string>> predicates = new System.Collections.Generic.List<System.Predicate<string>>() { s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(nameWildcardPattern0) };
      foreach (var wildcardPattern in nameWildcardPatterns)
      {
        if (wildcardPattern == null)
        {
          throw new System.ArgumentNullException(NAME_WILDCARD_PATTERS_MUST_NOT_CONTAINS_A_NULL_STRING);
        }
        predicates.Add(s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(wildcardPattern));
      }

      predicates = predicates.ToArray();
      int predicatesCount = predicates.Count;
      foreach (TCodeElement codeElt in seq)
      {
        var name = codeElt.Name;
        // The element is kept only if every predicate rejects it. With patterns "Foo*" and "*Bar",
        // "Baz" is kept, while "FooX" sets the flag at i = 0 and is dropped.
        bool predicateMatch = false;
        for (int i = 0; i < predicatesCount; i++)
        {
          if (!predicates[i](name)) continue;
          predicateMatch = true;
          break;
        }
        if (!predicateMatch)
        {
          res.Add(codeElt);
        }
      }
      return res.ToArray();
    } // WithNameWildcardMatchNotIn()

    // Returns true when codeElt has a FullName that equals _fullName_
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithFullName<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string fullName) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      foreach (var codeElt in seq)
      {
        // Same as WithName, but the comparison is against FullName, using ordinal, case-sensitive
        // equality.
        if (!(codeElt.FullName == fullName)) continue;
        res.Add(codeElt);
      }

      return res.ToArray();
    } // WithFullName()

    // Returns true when codeElt has a FullName which is either
    //   -----> (codeElt.FullName == fullName0)
    //   or any of (codeElt.FullName == fullNames[i]) for i = 0 .. fullNames.Length - 1
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithFullNameIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string fullName0, params string[] fullNames) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // The hash path starts at 5 extra full names, that is 6 strings in all, one fewer than
      // WithNameIn needs.
      if (fullNames.Length >= SEVERAL_STRING_THRESHOLD_FOR_HASHSET - 2)
      {
        var fullNamesHashSet = FillHashSet(fullName0, fullNames);

        foreach (var codeElt in seq)
        {
          // Set membership on FullName. The set contains fullName0 and the non-null extras.
          if (!fullNamesHashSet.Contains(codeElt.FullName)) continue;

          res.Add(codeElt);
        }
      }
      else
      {
        int fullNamesLength = fullNames.Length;

        foreach (var codeElt in seq)
        {
          var codeEltFullName = codeElt.FullName;
          // fullName0 is checked first, and the continue prevents a second add from the loop
          // below.
          if (codeEltFullName == fullName0)
          {
            res.Add(codeElt);
            continue;
          }

          for (int i = 0; i < fullNamesLength; i++)
          {
            if (codeEltFullName == fullNames[i])
            {
              res.Add(codeElt);
              break;
            }
          }
        }
      }

      return res.ToArray();
    } // WithFullNameIn()

    // Returns true when codeElt has a FullName which is neither
    //   -----> (codeElt.FullName == fullName0)
    //   nor any of (codeElt.FullName == fullNames[i]) for i = 0 .. fullNames.Length - 1
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithFullNameNotIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string fullName0, params string[] fullNames) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // Same threshold as WithFullNameIn: 5 or more extras use the set.
      if (fullNames.Length >= SEVERAL_STRING_THRESHOLD_FOR_HASHSET - 2)
      {
        var fullNamesHashSet = FillHashSet(fullName0, fullNames);

        foreach (var codeElt in seq)
        {
          if (fullNamesHashSet.Contains(codeElt.FullName)) continue;

          res.Add(codeElt);
        }
      }
      else
      {
        int fullNamesLength = fullNames.Length;

        foreach (var codeElt in seq)
        {
          var codeEltFullName = codeElt.FullName;
          // A hit on fullName0 excludes the element immediately. Otherwise the array scan decides
          // through found.
          if (codeEltFullName == fullName0) continue;

          bool found = false;
          for (int i = 0; i < fullNamesLength; i++)
          {
            if (codeEltFullName == fullNames[i])
            {
              found = true;
              break;
            }
          }
          if (!found)
          {
            res.Add(codeElt);
          }
        }
      }

      return res.ToArray();
    } // WithFullNameNotIn()

    // Return true when the codeElt FullName matches against the Regex regexString
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithFullNameLike<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string regexString) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();
      System.Predicate<string> predicate;
      var failureReason = "";
      // Same regex path as WithNameLike, applied to FullName. The pattern is validated once,
      // before any element is read.
      if (!s_ExtensionMethodsDelegatedImpl.TryBuildRegexMatch(regexString, out predicate, out failureReason))
      {
        // The message is prefixed with "WithFullNameLike() ", so the failing overload can be told
        // apart from the Name and SimpleName ones.
        throw new System.ArgumentException("WithFullNameLike() " + failureReason);
      }
      foreach (TCodeElement codeElt in seq)
      {
        if (!predicate(codeElt.FullName)) continue;
        res.Add(codeElt);
      }
      return res.ToArray();
    } // WithFullNameLike()

    // Return true when the codeElt FullName matches against the wilcard
    // pattern
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithFullNameWildcardMatch<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string fullNameWildcardPattern) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();
      // The wildcard predicate is built once, then applied to each FullName.
      System.Predicate<string> predicate = s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(fullNameWildcardPattern);
      foreach (TCodeElement codeElt in seq)
      {
        if (!predicate(codeElt.FullName)) continue;
        res.Add(codeElt);
      }
      return res.ToArray();
    } // WithFullNameWildcardMatch()

    // Return true when the codeElt FullName matches against at least one
    // wilcard pattern
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithFullNameWildcardMatchIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string fullNameWildcardPattern0, params string[] fullNameWildcardPatterns) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // The first full-name pattern is unchecked, and each extra must be non-null, as in the Name
      // variant.
      System.Collections.Generic.IList<System.Predicate<string>> predicates = new System.Collections.Generic.List<System.Predicate<string>>() { s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(fullNameWildcardPattern0) };
      foreach (var wildcardPattern in fullNameWildcardPatterns)
      {
        if (wildcardPattern == null)
        {
          throw new System.ArgumentNullException(NAME_WILDCARD_PATTERS_MUST_NOT_CONTAINS_A_NULL_STRING);
        }
        predicates.Add(s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(wildcardPattern));
      }

      // The list is swapped for an array of the same predicates before matching begins.
      predicates = predicates.ToArray();
      int predicatesCount = predicates.Count;
      foreach (TCodeElement codeElt in seq)
      {
        // The local is named name, but it holds the FullName. The first matching pattern adds the
        // element once.
        var name = codeElt.FullName;
        for (int i = 0; i < predicatesCount; i++)
        {
          if (!predicates[i](name)) continue;
          res.Add(codeElt);
          break;
        }
      }
      return res.ToArray();
    } // WithFullNameWildcardMatchIn()

    // Return true when the codeElt FullName does not match against any of the
    // wilcard patterns
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithFullNameWildcardMatchNotIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string fullNameWildcardPattern0, params string[] fullNameWildcardPatterns) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // Predicates for the exclusion filter are built the same way as in
      // WithFullNameWildcardMatchIn.
      System.Collections.Generic.IList<System.Predicate<string>> predicates = new System.Collections.Generic.List<System.Predicate<string>>() { s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(fullNameWildcardPattern0) };
      foreach (var wildcardPattern in fullNameWildcardPatterns)
      {
        if (wildcardPattern == null)
        {
          throw new System.ArgumentNullException(NAME_WILDCARD_PATTERS_MUST_NOT_CONTAINS_A_NULL_STRING);
        }
        predicates.Add(s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(wildcardPattern));
      }

      predicates = predicates.ToArray();
      int predicatesCount = predicates.Count;
      foreach (TCodeElement codeElt in seq)
      {
        var name = codeElt.FullName;
        // The full name is kept only if no pattern matches it, and the scan stops at the first
        // match.
        bool predicateMatch = false;
        for (int i = 0; i < predicatesCount; i++)
        {
          if (!predicates[i](name)) continue;
          predicateMatch = true;
          break;
        }
        if (!predicateMatch)
        {
          res.Add(codeElt);
        }
      }
      return res.ToArray();
    } // WithFullNameWildcardMatchNotIn()

    // Returns true when codeElt has a SimpleName that equals _simpleName_
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithSimpleName<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string simpleName) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      foreach (var codeElt in seq)
      {
        // Ordinal equality on SimpleName. A null simpleName only matches a null SimpleName.
        if (!(codeElt.SimpleName == simpleName)) continue;
        res.Add(codeElt);
      }

      return res.ToArray();
    } // WithSimpleName()

    // Returns true when codeElt has a SimpleName which is either
    //   -----> (codeElt.SimpleName == simpleName0)
    //   or any of (codeElt.SimpleName == simpleNames[i]) for i = 0 .. simpleNames.Length - 1
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithSimpleNameIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string simpleName0, params string[] simpleNames) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // The hash set is used from 5 extra simple names, that is 6 strings including simpleName0.
      if (simpleNames.Length >= SEVERAL_STRING_THRESHOLD_FOR_HASHSET - 2)
      {
        var simpleNamesHashSet = FillHashSet(simpleName0, simpleNames);

        foreach (var codeElt in seq)
        {
          // Membership on SimpleName. Null extras are not in the set, because FillHashSet skips
          // them.
          if (!simpleNamesHashSet.Contains(codeElt.SimpleName)) continue;

          res.Add(codeElt);
        }
      }
      else
      {
        int simpleNamesLength = simpleNames.Length;

        foreach (var codeElt in seq)
        {
          var codeEltSimpleName = codeElt.SimpleName;
          // simpleName0 is tested first, and the continue keeps an element from being added twice.
          if (codeEltSimpleName == simpleName0)
          {
            res.Add(codeElt);
            continue;
          }

          for (int i = 0; i < simpleNamesLength; i++)
          {
            if (codeEltSimpleName == simpleNames[i])
            {
              res.Add(codeElt);
              break;
            }
          }
        }
      }

      return res.ToArray();
    } // WithSimpleNameIn()

    // Returns true when codeElt has a SimpleName which is neither
    //   -----> (codeElt.SimpleName == simpleName0)
    //   nor any of (codeElt.SimpleName == simpleNames[i]) for i = 0 .. simpleNames.Length - 1
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithSimpleNameNotIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string simpleName0, params string[] simpleNames) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // Same 5-extra threshold as the other NotIn filters besides WithNameNotIn.
      if (simpleNames.Length >= SEVERAL_STRING_THRESHOLD_FOR_HASHSET - 2)
      {
        var simpleNamesHashSet = FillHashSet(simpleName0, simpleNames);

        foreach (var codeElt in seq)
        {
          if (simpleNamesHashSet.Contains(codeElt.SimpleName)) continue;

          res.Add(codeElt);
        }
      }
      else
      {
        int simpleNamesLength = simpleNames.Length;

        foreach (var codeElt in seq)
        {
          var codeEltSimpleName = codeElt.SimpleName;
          // Rejection on simpleName0 comes first, and the found flag then covers the extra names.
          if (codeEltSimpleName == simpleName0) continue;

          bool found = false;
          for (int i = 0; i < simpleNamesLength; i++)
          {
            if (codeEltSimpleName == simpleNames[i])
            {
              found = true;
              break;
            }
          }
          if (!found)
          {
            res.Add(codeElt);
          }
        }
      }

      return res.ToArray();
    } // WithSimpleNameNotIn()

    // Return true when the codeElt SimpleName matches against the Regex
    // regexString
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithSimpleNameLike<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string regexString) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();
      System.Predicate<string> predicate;
      var failureReason = "";
      // Same regex path as the other Like filters, but the predicate tests SimpleName.
      if (!s_ExtensionMethodsDelegatedImpl.TryBuildRegexMatch(regexString, out predicate, out failureReason))
      {
        // The method-name prefix identifies this overload in the exception text. It is thrown
        // before the sequence is enumerated.
        throw new System.ArgumentException("WithSimpleNameLike() " + failureReason);
      }
      foreach (TCodeElement codeElt in seq)
      {
        if (!predicate(codeElt.SimpleName)) continue;
        res.Add(codeElt);
      }
      return res.ToArray();
    } // WithSimpleNameLike()

    // Return true when the codeElt SimpleName matches against the wilcard
    // pattern
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithSimpleNameWildcardMatch<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string simpleNameWildcardPattern) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();
      // The predicate is created once from the pattern and applied to each SimpleName.
      System.Predicate<string> predicate = s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(simpleNameWildcardPattern);
      foreach (TCodeElement codeElt in seq)
      {
        if (!predicate(codeElt.SimpleName)) continue;
        res.Add(codeElt);
      }
      return res.ToArray();
    } // WithSimpleNameWildcardMatch()

    // Return true when the codeElt SimpleName matches against at least one
    // wilcard pattern
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithSimpleNameWildcardMatchIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string simpleNameWildcardPattern0, params string[] simpleNameWildcardPatterns) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // The first simple-name pattern goes unchecked, and a null extra throws
      // ArgumentNullException before any element is read.
      System.Collections.Generic.IList<System.Predicate<string>> predicates = new System.Collections.Generic.List<System.Predicate<string>>() { s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(simpleNameWildcardPattern0) };
      foreach (var wildcardPattern in simpleNameWildcardPatterns)
      {
        if (wildcardPattern == null)
        {
          throw new System.ArgumentNullException(NAME_WILDCARD_PATTERS_MUST_NOT_CONTAINS_A_NULL_STRING);
        }
        predicates.Add(s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(wildcardPattern));
      }

      predicates = predicates.ToArray();
      int predicatesCount = predicates.Count;
      foreach (TCodeElement codeElt in seq)
      {
        // Tested against SimpleName. The first matching pattern adds the element and stops the
        // inner loop.
        var name = codeElt.SimpleName;
        for (int i = 0; i < predicatesCount; i++)
        {
          if (!predicates[i](name)) continue;
          res.Add(codeElt);
          break;
        }
      }
      return res.ToArray();
    } // WithSimpleNameWildcardMatchIn()

    // Return true when the codeElt SimpleName does not match against any of
    // the wilcard patterns
    public static System.Collections.Generic.IEnumerable<TCodeElement> WithSimpleNameWildcardMatchNotIn<TCodeElement>(this System.Collections.Generic.IEnumerable<TCodeElement> seq, string simpleNameWildcardPattern0, params string[] simpleNameWildcardPatterns) where TCodeElement : class, ICodeElement
    {
      NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();

      var res = new System.Collections.Generic.List<TCodeElement>();

      // Predicates for the SimpleName exclusion filter, built entirely before enumeration.
      System.Collections.Generic.IList<System.Predicate<string>> predicates = new System.Collections.Generic.List<System.Predicate<string>>() { s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(simpleNameWildcardPattern0) };
      foreach (var wildcardPattern in simpleNameWildcardPatterns)
      {
        if (wildcardPattern == null)
        {
          throw new System.ArgumentNullException(NAME_WILDCARD_PATTERS_MUST_NOT_CONTAINS_A_NULL_STRING);
        }
        predicates.Add(s_ExtensionMethodsDelegatedImpl.BuildWildcardMatch(wildcardPattern));
      }

      predicates = predicates.ToArray();
      int predicatesCount = predicates.Count;
      foreach (TCodeElement codeElt in seq)
      {
        var name = codeElt.SimpleName;
        // The element is kept only if every predicate returns false for its SimpleName.
        bool predicateMatch = false;
        for (int i = 0; i < predicatesCount; i++)
        {
          if (!predicates[i](name)) continue;
          predicateMatch = true;
          break;
        }
        if (!predicateMatch)
        {
          res.Add(codeElt);
        }
      }
      return res.ToArray();
    } // WithSimpleNameWildcardMatchNotIn()

    /// <summary>
    /// Builds a new set for each call. str0 is added unconditionally, even when null, since HashSet
    /// accepts a null entry. Duplicate strings collapse into one entry.
    /// </summary>
    private static System.Collections.Generic.HashSet<string> FillHashSet(string str0, params string[] strs)
    {
      var hashSet = new System.Collections.Generic.HashSet<string>() { str0 };
      int strsLength = strs.Length;
      for (int i = 0; i < strsLength; i++)
      {
        var item = strs[i];
        // Null entries in strs are skipped, so a null extra name never enters the set, and only a
        // null str0 can match a null property.
        if (item == null) continue;
        hashSet.Add(item);
      }
      return hashSet;
    } // FillHashSet()
  } // class ExtensionMethodsNaming
} // namespace NDepend.CodeModel
