using System.Collections.Generic;
using System.Linq;
using NDepend.Helpers;
using NDepend.ReservedLowLevel;

namespace NDepend.CodeModel
{
   /// <summary>
   /// Public query surface for sequences of code elements. Most members only ensure the API is
   /// initialized and then forward to s_ExtensionMethodsDelegatedImpl, so the filtering rules live
   /// in that implementation and not here.
   /// </summary>
   public static class ExtensionMethodsSequenceUsage
   {
       /// <summary>
       /// Set to null! so it starts unassigned. Every public member calls
       /// APIInitializer.EnsureAPIInitialized() before reading it, and that call must stay first or
       /// the field is dereferenced while still null.
       /// </summary>
       internal static IExtensionMethodsSequenceUsage s_ExtensionMethodsDelegatedImpl = null!;

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> is filtered so all <see cref="ICodeElement"/> that are used by the code element 
       /// <paramref name="codeElementUser"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementUser"/> can be a code element or a Code Query Language filter clause.
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="codeElementsUsed"/> filtered so <see cref="ICodeElement"/>
       /// that are not used by <paramref name="codeElementUser"/> are removed.</returns>
       public static IEnumerable<TUsed> UsedBy<TUsed, TUser>(
           this IEnumerable<TUsed> codeElementsUsed, TUser codeElementUser)
           where TUsed : class, ICodeElement
           where TUser : class, IUser
       {
           // Must run before the delegated field is read, because that field is null until
           // initialization assigns it.
           APIInitializer.EnsureAPIInitialized();
           // A single user is wrapped in a one-element array so that UsedBy shares the UsedByAny
           // implementation. With one user, "used by any" and "used by this one" mean the same
           // thing.
           return s_ExtensionMethodsDelegatedImpl.UsedByAny(codeElementsUsed, new[] { codeElementUser });
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> is filtered so all <see cref="ICodeElement"/> that are used by the code elements
       /// <paramref name="codeElementsUser"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="codeElementsUsed"/> filtered so <see cref="ICodeElement"/>
       /// that are not used by <paramref name="codeElementsUser"/> are removed.</returns>
       public static IEnumerable<TUsed> UsedByAny<TUsed, TUser>(
          this IEnumerable<TUsed> codeElementsUsed, 
          IEnumerable<TUser> codeElementsUser)
          where TUsed : class, ICodeElement
          where TUser : class, IUser
       {
           // Initialization comes first for the same reason as in UsedBy: the delegated
           // implementation is not set until then.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.UsedByAny(codeElementsUsed, codeElementsUser);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> is filtered so all <see cref="ICodeElement"/> that are used by all code elements
       /// <paramref name="codeElementsUser"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="codeElementsUsed"/> filtered so <see cref="ICodeElement"/> are
       /// used by all code elements in <paramref name="codeElementsUser"/>.</returns>
       public static IEnumerable<TUsed> UsedByAll<TUsed, TUser>(
          this IEnumerable<TUsed> codeElementsUsed,
          IEnumerable<TUser> codeElementsUser)
          where TUsed : class, ICodeElement
          where TUser : class, IUser
       {
           // UsedByAll needs each kept element to be used by every user, so it has its own
           // delegated method and cannot reuse the single-user wrapping.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.UsedByAll(codeElementsUsed, codeElementsUser);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> is filtered so all <see cref="ICodeElement"/> that are used by the code element 
       /// <paramref name="codeElementUser"/> directly or indirectly are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementUser"/> can be a code element or a Code Query Language filter clause.
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="codeElementsUsed"/> filtered so <see cref="ICodeElement"/> that are not used by
       /// <paramref name="codeElementUser"/> directly or indirectly are removed.</returns>
       public static IEnumerable<TUsed> IndirectlyUsedBy<TUsed, TUser>(
          this IEnumerable<TUsed> codeElementsUsed, TUser codeElementUser) 
          where TUsed : class, ICodeElement 
          where TUser : class, IUser
       {
           // Ensures the delegated implementation is assigned before IndirectlyUsedByAny is called
           // on it.
           APIInitializer.EnsureAPIInitialized();
           // The explicit TUser[] type keeps the array typed to the generic argument, so the
           // delegated generic call infers the same TUser as the caller.
           return s_ExtensionMethodsDelegatedImpl.IndirectlyUsedByAny(codeElementsUsed, new TUser[] { codeElementUser });
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> is filtered so all <see cref="ICodeElement"/> that are used by the code elements
       /// <paramref name="codeElementsUser"/> directly or indirectly are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="codeElementsUsed"/> filtered so <see cref="ICodeElement"/> that are not used by
       /// <paramref name="codeElementsUser"/> directly or indirectly are removed.</returns>
       public static IEnumerable<TUsed> IndirectlyUsedByAny<TUsed, TUser>(
           this IEnumerable<TUsed> codeElementsUsed,
           IEnumerable<TUser> codeElementsUser) 
          where TUsed : class, ICodeElement 
          where TUser : class, IUser
       {
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.IndirectlyUsedByAny(codeElementsUsed, codeElementsUser);
       }

       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="codeElementsUsed"/> is from the code elemented <paramref name="codeElementUser"/>.
       /// Element of <paramref name="codeElementsUsed"/> that are not used by <paramref name="codeElementUser"/> are not mapped to any result by the returned metric.
       /// The <see cref="IUser"/> <paramref name="codeElementUser"/> can be a code element or a Code Query Language filter clause.
       /// </summary>
       public static ICodeMetric<TUsed, ushort> DepthOfIsUsedBy<TUsed, TUser>(
           this IEnumerable<TUsed> codeElementsUsed, TUser codeElementUser)
           where TUsed : class, ICodeElement
           where TUser : class, IUser
       {
           // Must precede the call below, since the depth metric is computed by the delegated
           // implementation.
           APIInitializer.EnsureAPIInitialized();
           // The one user becomes a one-element array, so depth here is measured from that single
           // user through the "any" overload. Elements it does not use get no value in the
           // returned metric.
           return s_ExtensionMethodsDelegatedImpl.DepthOfIsUsedByAny(codeElementsUsed, new[] { codeElementUser });
       }

       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="codeElementsUsed"/> is from the code elements <paramref name="codeElementsUser"/> .
       /// Element of <paramref name="codeElementsUsed"/> that are not used by <paramref name="codeElementsUser"/> are not mapped to any result by the returned metric.
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       public static ICodeMetric<TUsed, ushort> DepthOfIsUsedByAny<TUsed, TUser>(
           this IEnumerable<TUsed> codeElementsUsed, 
           IEnumerable<TUser> codeElementsUser)
           where TUsed : class, ICodeElement
           where TUser : class, IUser
       {
           // Initialization guard, needed before the delegated depth computation runs.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.DepthOfIsUsedByAny(codeElementsUsed, codeElementsUser);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUser"/> is filtered so all <see cref="ICodeElement"/> that are using the code element 
       /// <paramref name="codeElementUsed"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUser"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       public static IEnumerable<TUser> Using<TUser,TUsed>(
          this IEnumerable<TUser> codeElementsUser,
          TUsed codeElementUsed)
          where TUser : class, IUser 
          where TUsed : class, ICodeElement
       {
           // The direction here is reversed from UsedBy: the users sequence is filtered against
           // one used element, which is wrapped into a one-element array for UsingAny.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.UsingAny(codeElementsUser, new[] { codeElementUsed });
       }


       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUser"/> is filtered so all <see cref="ICodeElement"/> that are using any of the code elements
       /// <paramref name="codeElementsUsed"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       public static IEnumerable<TUser> UsingAny<TUser, TUsed>(
          this IEnumerable<TUser> codeElementsUser, 
          IEnumerable<TUsed> codeElementsUsed) 
          where TUser : class, IUser
          where TUsed : class, ICodeElement
       {
           // Initialization guard before forwarding to UsingAny.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.UsingAny(codeElementsUser, codeElementsUsed);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUser"/> is filtered so all <see cref="ICodeElement"/> that are using all code elements 
       /// <paramref name="codeElementsUsed"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       public static IEnumerable<TUser> UsingAll<TUser, TUsed>(
          this IEnumerable<TUser> codeElementsUser,
          IEnumerable<TUsed> codeElementsUsed)
          where TUser : class, IUser 
          where TUsed : class, ICodeElement
       {
           // Every element of codeElementsUsed must be used for an element to be kept. How an
           // empty codeElementsUsed is handled is left to the delegated implementation.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.UsingAll(codeElementsUser, codeElementsUsed);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUser"/> is filtered so all <see cref="ICodeElement"/> that are using the code element 
       /// <paramref name="codeElementUsed"/> directly or indirectly are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUser"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       public static IEnumerable<TUser> IndirectlyUsing<TUser, TUsed>(
          this IEnumerable<TUser> codeElementsUser,
          TUsed codeElementUsed)
          where TUser : class, IUser 
          where TUsed : class, ICodeElement
       {
           // Indirect use is resolved by the delegated IndirectlyUsingAny, using a one-element
           // array that holds the single used element.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.IndirectlyUsingAny(codeElementsUser, new[] { codeElementUsed });
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUser"/> is filtered so all <see cref="ICodeElement"/> that are using the code elements 
       /// <paramref name="codeElementsUsed"/> directly or indirectly are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsUsed"/> can contain duplicate code elements. 
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       public static IEnumerable<TUser> IndirectlyUsingAny<TUser, TUsed>(
          this IEnumerable<TUser> codeElementsUser,
          IEnumerable<TUsed> codeElementsUsed) 
          where TUser : class, IUser
          where TUsed : class, ICodeElement
       {
           // Initialization guard before the indirect-use query is delegated.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.IndirectlyUsingAny(codeElementsUser, codeElementsUsed);
       }


       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="codeElementsUser"/> is from the code element <paramref name="codeElementUsed"/>.
       /// Element of <paramref name="codeElementsUser"/> that are not using <paramref name="codeElementUsed"/> are not mapped to any result by the returned metric.
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       public static ICodeMetric<TUser, ushort> DepthOfIsUsing<TUser, TUsed>(
           this IEnumerable<TUser> codeElementsUser,
           TUsed codeElementUsed)
           where TUser : class, IUser
           where TUsed : class, ICodeElement
       {
           // Initialization guard so the depth metric can be produced by the delegated
           // implementation.
           APIInitializer.EnsureAPIInitialized();
           // A single used element is wrapped so depth is measured from it alone. Users that do
           // not reach it are not mapped by the metric.
           return s_ExtensionMethodsDelegatedImpl.DepthOfIsUsingAny(codeElementsUser, new[] { codeElementUsed });
       }

       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="codeElementsUser"/> is from the code elements <paramref name="codeElementsUsed"/> .
       /// Element of <paramref name="codeElementsUser"/> that are not using <paramref name="codeElementsUsed"/> are not mapped to any result by the returned metric.
       /// The <see cref="IUser"/> <paramref name="codeElementsUser"/> can be code elements or Code Query Language filter clauses.
       /// </summary>
       public static ICodeMetric<TUser, ushort> DepthOfIsUsingAny<TUser, TUsed>(
           this IEnumerable<TUser> codeElementsUser, 
           IEnumerable<TUsed> codeElementsUsed)
          where TUser : class, IUser
          where TUsed : class, ICodeElement
       {
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.DepthOfIsUsingAny(codeElementsUser, codeElementsUsed);
       }


       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsTagged"/> is filtered so all <see cref="IAnnotationTarget"/> that are tagged with the 
       /// <see cref="IType"/> <paramref name="typeAttribute"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsTagged"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="codeElementsTagged"/> filtered so <see cref="IAnnotationTarget"/> are
       /// tagged with the <see cref="IType"/> <paramref name="typeAttribute"/>.</returns>
       public static IEnumerable<TTagged> TaggedWithAttribute<TTagged>(
           this IEnumerable<TTagged> codeElementsTagged, IType typeAttribute)
           where TTagged : class, IAnnotationTarget
       {
           // The attribute type is wrapped into a one-element array. With one attribute, "any" and
           // "all" give the same result, so TaggedWithAnyAttributes serves here.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.TaggedWithAnyAttributes(codeElementsTagged, new[] { typeAttribute });
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsTagged"/> is filtered so all <see cref="IAnnotationTarget"/> that are tagged with the 
       /// <see cref="IType"/> in <paramref name="typesAttribute"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsTagged"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="codeElementsTagged"/> filtered so <see cref="IAnnotationTarget"/> are
       /// tagged with at least one of the <see cref="IType"/> in <paramref name="typesAttribute"/>.</returns>
       public static IEnumerable<TTagged> TaggedWithAnyAttributes<TTagged>(
           this IEnumerable<TTagged> codeElementsTagged, IEnumerable<IType> typesAttribute)
           where TTagged : class, IAnnotationTarget
       {
           // Initialization guard before the attribute filter is delegated.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.TaggedWithAnyAttributes(codeElementsTagged, typesAttribute);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="codeElementsTagged"/> is filtered so all <see cref="IAnnotationTarget"/> that are tagged with the 
       /// <see cref="IType"/> in <paramref name="typesAttribute"/> are kept. The <see cref="IEnumerable{T}"/> <paramref name="codeElementsTagged"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="codeElementsTagged"/> filtered so <see cref="IAnnotationTarget"/> are
       /// tagged with all <see cref="IType"/> in <paramref name="typesAttribute"/>.</returns>
       public static IEnumerable<TTagged> TaggedWithAllAttributes<TTagged>(
           this IEnumerable<TTagged> codeElementsTagged, IEnumerable<IType> typesAttribute)
           where TTagged : class, IAnnotationTarget
       {
           // Each kept element must carry every type in typesAttribute.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.TaggedWithAllAttributes(codeElementsTagged, typesAttribute);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> is filtered so all <see cref="IType"/> that derive from the <see cref="IType"/> <paramref name="typeBase"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="types"/> filtered so <see cref="IType"/> derive from <see cref="IType"/> <paramref name="typeBase"/>.</returns>
       public static IEnumerable<IType> ThatDeriveFrom(
           this IEnumerable<IType> types, IType typeBase)
       {
           // Initialization guard before the derivation query is delegated.
           APIInitializer.EnsureAPIInitialized();
           // The single base type is wrapped so the "any" overload can serve this case.
           return s_ExtensionMethodsDelegatedImpl.ThatDeriveFromAny(types, new[] { typeBase });
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> is filtered so all <see cref="IType"/> that derive any <see cref="IType"/> in <paramref name="typesBase"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="types"/> filtered so <see cref="IType"/> derive any <see cref="IType"/> in <paramref name="typesBase"/>.</returns>
       public static IEnumerable<IType> ThatDeriveFromAny(
           this IEnumerable<IType> types, IEnumerable<IType> typesBase)
       {
           // Initialization guard before derivation against several base types is delegated.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatDeriveFromAny(types, typesBase);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> is filtered so all <see cref="IType"/> that directly derive from the <see cref="IType"/> <paramref name="typeBase"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="types"/> filtered so <see cref="IType"/> directly derive from <see cref="IType"/> <paramref name="typeBase"/>.</returns>
       public static IEnumerable<IType> ThatDirectlyDeriveFrom(
           this IEnumerable<IType> types, IType typeBase)
       {
           // A direct derivation differs from ThatDeriveFrom, which also accepts indirect bases,
           // so it is forwarded to its own delegated method.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatDirectlyDeriveFromAny(types, new[] { typeBase });
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> is filtered so all <see cref="IType"/> that directly derive any <see cref="IType"/> in <paramref name="typesBase"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="types"/> filtered so <see cref="IType"/> directly derive any <see cref="IType"/> in <paramref name="typesBase"/>.</returns>
       public static IEnumerable<IType> ThatDirectlyDeriveFromAny(
           this IEnumerable<IType> types, IEnumerable<IType> typesBase)
       {
           // Initialization guard before the direct-derivation query is delegated.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatDirectlyDeriveFromAny(types, typesBase);
       }

       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="types"/> is from the <see cref="IType"/> <paramref name="typeBase"/>.
       /// Element of <paramref name="types"/> that are not deriving from <paramref name="typeBase"/> are not mapped to any result by the returned metric.
       /// </summary>
       public static ICodeMetric<IType, ushort> DepthOfDeriveFrom(
           this IEnumerable<IType> types, IType typeBase)
       {
           // Types that do not derive from typeBase are left unmapped by the metric rather than
           // given a depth of zero.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.DepthOfDeriveFromAny(types, new[] { typeBase });
       }


       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="types"/> is from the <see cref="IType"/>s <paramref name="typesBase"/> .
       /// Element of <paramref name="types"/> that are not deriving from <paramref name="typesBase"/> are not mapped to any result by the returned metric.
       /// </summary>
       public static ICodeMetric<IType, ushort> DepthOfDeriveFromAny(
           this IEnumerable<IType> types,
           IEnumerable<IType> typesBase)
       {
           // Initialization guard before the depth-of-derivation metric is delegated.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.DepthOfDeriveFromAny(types, typesBase);
       }


       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> is filtered so all <see cref="IType"/> that implement the <see cref="IType"/> interface <paramref name="interface"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="types"/> filtered so <see cref="IType"/> implement <see cref="IType"/> interface <paramref name="interface"/>.</returns>
       public static IEnumerable<IType> ThatImplement(
           this IEnumerable<IType> types, IType @interface)
       {
           // Only this member and the WithReturnType/WithFieldType family compute in place instead
           // of delegating. The guard still comes first for consistency with the rest of the
           // class.
           APIInitializer.EnsureAPIInitialized();

           // Optimization with sparse set of typesThatImplementMe
           var typesThatImplementInterface = @interface.TypesThatImplementMe.ToHashSetEx(); 
           // The query starts from the interface's own implementers, so its cost follows that
           // usually small set rather than the size of types. Result order follows the
           // implementers, and duplicates in types appear only once, because Intersect yields
           // distinct elements.
           return typesThatImplementInterface.Intersect(types);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> is filtered so all <see cref="IType"/> that implement any <see cref="IType"/> in <paramref name="interfaces"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="types"/> filtered so <see cref="IType"/> implement any <see cref="IType"/> in <paramref name="interfaces"/>.</returns>
       public static IEnumerable<IType> ThatImplementAny(
           this IEnumerable<IType> types, IEnumerable<IType> interfaces)
       {
           // Initialization guard before the "implement any" query is delegated.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatImplementAny(types, interfaces);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> is filtered so all <see cref="IType"/> that implement all <see cref="IType"/> in <paramref name="interfaces"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="types"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="types"/> filtered so <see cref="IType"/> implement all <see cref="IType"/> in <paramref name="interfaces"/>.</returns>
       public static IEnumerable<IType> ThatImplementAll(
           this IEnumerable<IType> types, IEnumerable<IType> interfaces)
       {
           // Kept types must implement every interface in interfaces.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatImplementAll(types, interfaces);
       }


       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> is filtered so all <see cref="IMethod"/> that assign the <see cref="IField"/> <paramref name="fieldAssigned"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="methods"/> filtered so <see cref="IMethod"/> assign the <see cref="IField"/> <paramref name="fieldAssigned"/>.</returns>
       public static IEnumerable<IMethod> ThatAssignField(
           this IEnumerable<IMethod> methods, IField fieldAssigned)
       {
           // Initialization guard before the field-assignment query is delegated.
           APIInitializer.EnsureAPIInitialized();
           // The single field is wrapped into an array so ThatAssignAnyFields serves this case.
           return s_ExtensionMethodsDelegatedImpl.ThatAssignAnyFields(methods, new[] { fieldAssigned });
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> is filtered so all <see cref="IMethod"/> that assign any <see cref="IField"/> in <paramref name="fieldsAssigned"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="methods"/> filtered so <see cref="IMethod"/> assign any <see cref="IField"/> in <paramref name="fieldsAssigned"/>.</returns>
       public static IEnumerable<IMethod> ThatAssignAnyFields(
           this IEnumerable<IMethod> methods, IEnumerable<IField> fieldsAssigned)
       {
           // Initialization guard before assignment of several fields is checked.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatAssignAnyFields(methods, fieldsAssigned);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> is filtered so all <see cref="IMethod"/> that assign any <see cref="IField"/> in <paramref name="fieldsAssigned"/> directly or indirectly 
       /// are kept. The <see cref="IEnumerable{T}"/> <paramref name="methods"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="methods"/> filtered so <see cref="IMethod"/> assign any <see cref="IField"/> in <paramref name="fieldsAssigned"/>
       /// directly or indirectly.</returns>
       public static IEnumerable<IMethod> ThatIndirectlyAssignAnyFields(
           this IEnumerable<IMethod> methods, IEnumerable<IField> fieldsAssigned)
       {
           // Indirect assignment, through calls, is resolved by the delegated implementation.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatIndirectlyAssignAnyFields(methods, fieldsAssigned);
       }

       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="methods"/> is from the <see cref="IField"/> <paramref name="fieldAssigned"/>.
       /// Element of <paramref name="methods"/> that do not assign <paramref name="fieldAssigned"/> are not mapped to any result by the returned metric.
       /// </summary>
       public static ICodeMetric<IMethod, ushort> DepthOfAssignField(
           this IEnumerable<IMethod> methods, IField fieldAssigned)
       {
           // Methods that never assign the field are not mapped by the returned metric.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.DepthOfAssignAnyFields(methods, new[] { fieldAssigned });
       }


       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="methods"/> is from the <see cref="IField"/>s <paramref name="fieldsAssigned"/> .
       /// Element of <paramref name="methods"/> that do not assign any <see cref="IField"/> in <paramref name="fieldsAssigned"/> are not mapped to any result by the returned metric.
       /// </summary>
       public static ICodeMetric<IMethod, ushort> DepthOfAssignAnyFields(
           this IEnumerable<IMethod> methods, 
           IEnumerable<IField> fieldsAssigned)
       {
           // Initialization guard before the assignment depth metric is delegated.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.DepthOfAssignAnyFields(methods, fieldsAssigned);
       }


       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> is filtered so all <see cref="IMethod"/> that create the <see cref="IType"/> <paramref name="typeCreated"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="methods"/> filtered so <see cref="IMethod"/> create the <see cref="IType"/> <paramref name="typeCreated"/>.</returns>
       public static IEnumerable<IMethod> ThatCreateA(
           this IEnumerable<IMethod> methods, IType typeCreated)
       {
           // Initialization guard before the creation query is delegated.
           APIInitializer.EnsureAPIInitialized();
           // The single created type is wrapped so the ThatCreateAny path is reused.
           return s_ExtensionMethodsDelegatedImpl.ThatCreateAny(methods, new[] { typeCreated });
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> is filtered so all <see cref="IMethod"/> that create any <see cref="IType"/> in <paramref name="typesCreated"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="methods"/> filtered so <see cref="IMethod"/> create any <see cref="IType"/> in <paramref name="typesCreated"/>.</returns>
       public static IEnumerable<IMethod> ThatCreateAny(
           this IEnumerable<IMethod> methods, IEnumerable<IType> typesCreated)
       {
           // Initialization guard before creation of several types is checked.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatCreateAny(methods, typesCreated);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> is filtered so all <see cref="IMethod"/> that create any <see cref="IType"/> in <paramref name="typesCreated"/> 
       /// directly or indirectly are kept. The <see cref="IEnumerable{T}"/> <paramref name="methods"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="methods"/> filtered so <see cref="IMethod"/> create any <see cref="IType"/> in <paramref name="typesCreated"/>
       /// directly or indirectly.</returns>
       public static IEnumerable<IMethod> ThatIndirectlyCreateAny(
           this IEnumerable<IMethod> methods, IEnumerable<IType> typesCreated)
       {
           // Indirect creation, through calls, is resolved by the delegated implementation.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.ThatIndirectlyCreateAny(methods, typesCreated);
       }

       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="methods"/> is from the <see cref="IType"/> <paramref name="typeCreated"/>.
       /// Element of <paramref name="methods"/> that do not create <paramref name="typeCreated"/> are not mapped to any result by the returned metric.
       /// </summary>
       public static ICodeMetric<IMethod, ushort> DepthOfCreateA(
           this IEnumerable<IMethod> methods, IType typeCreated)
       {
           // Methods that never create the type are not mapped by the returned metric.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.DepthOfCreateAny(methods, new[] { typeCreated });
       }


       /// <summary>
       /// Returns a metric that tells how deep each element of <paramref name="methods"/> is from the <see cref="IType"/>s <paramref name="typesCreated"/> .
       /// Element of <paramref name="methods"/> that do not create any <see cref="IType"/> in <paramref name="typesCreated"/> are not mapped to any result by the returned metric.
       /// </summary>
       public static ICodeMetric<IMethod, ushort> DepthOfCreateAny(
           this IEnumerable<IMethod> methods, IEnumerable<IType> typesCreated)
       {
           // Initialization guard before the creation depth metric is delegated.
           APIInitializer.EnsureAPIInitialized();
           return s_ExtensionMethodsDelegatedImpl.DepthOfCreateAny(methods, typesCreated);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> is filtered so all <see cref="IMethod"/> that return the <see cref="IType"/> <paramref name="returnType"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="methods"/> filtered so <see cref="IMethod"/> return the <see cref="IType"/> <paramref name="returnType"/>.</returns>
       public static IEnumerable<IMethod> WithReturnType(
          this IEnumerable<IMethod> methods, IType returnType)
       {
           // Does not touch the delegated field, but the guard is kept so every entry point
           // behaves the same.
           APIInitializer.EnsureAPIInitialized();
           // The parameter is copied into a local before the lambda captures it. Where returns is
           // compared by reference equality on the IType interface, and the filter runs lazily,
           // when the result is enumerated.
           var returnTypeVar = returnType;
           // Methods with no ReturnType match only when returnType is also null.
           return methods.Where(m => m.ReturnType == returnTypeVar);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> is filtered so all <see cref="IMethod"/> that return any <see cref="IType"/> in <paramref name="returnTypes"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="methods"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="methods"/> filtered so <see cref="IMethod"/> return any <see cref="IType"/> in <paramref name="returnTypes"/>.</returns>
       public static IEnumerable<IMethod> WithReturnTypeIn(
           this IEnumerable<IMethod> methods, IEnumerable<IType> returnTypes)
       {
           APIInitializer.EnsureAPIInitialized();
           // Built once, before the lazy filter, so every method is checked in constant time.
           // Duplicates in returnTypes collapse, and the set is fixed at call time, so later
           // changes to returnTypes are not seen.
           var returnTypesHashSet = new HashSet<IType>(returnTypes);
           // Where keeps duplicates and order from methods, so repeated methods stay repeated.
           return methods.Where(m => returnTypesHashSet.Contains(m.ReturnType));
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="fields"/> is filtered so all <see cref="IField"/> that are of the <see cref="IType"/> <paramref name="fieldType"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="fields"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="fields"/> filtered so <see cref="IField"/> that are of the <see cref="IType"/> <paramref name="fieldType"/>.</returns>
       public static IEnumerable<IField> WithFieldType(
          this IEnumerable<IField> fields, IType fieldType)
       {
           // Initialization guard, kept for consistency even though nothing is delegated here.
           APIInitializer.EnsureAPIInitialized();
           // The field type is copied into a local before the lambda captures it. The comparison
           // is by reference, and the filter runs lazily.
           var fieldTypeVar = fieldType;
           // Fields with no FieldType match only when fieldType is also null.
           return fields.Where(f => f.FieldType == fieldTypeVar);
       }

       /// <summary>
       /// The <see cref="IEnumerable{T}"/> <paramref name="fields"/> is filtered so all <see cref="IField"/> that are of any <see cref="IType"/> in <paramref name="fieldTypes"/> are kept. 
       /// The <see cref="IEnumerable{T}"/> <paramref name="fields"/> can contain duplicate code elements. 
       /// </summary>
       /// <returns>An enumeration that contains all elements of <paramref name="fields"/> filtered so <see cref="IField"/> s kept are of any <see cref="IType"/> 
       /// in <paramref name="fieldTypes"/>.</returns>
       public static IEnumerable<IField> WithFieldTypeIn(
           this IEnumerable<IField> fields, IEnumerable<IType> fieldTypes)
       {
           APIInitializer.EnsureAPIInitialized();
           // Materialized once up front, so fieldTypes is enumerated a single time however many
           // fields are filtered.
           var fieldTypesHashSet = new HashSet<IType>(fieldTypes);
           // Where keeps duplicates and order from fields.
           return fields.Where(f => fieldTypesHashSet.Contains(f.FieldType));
       }

       /// <summary>
       /// Internal contract that the static field is assigned with. Single-element public overloads
       /// map onto these "Any" and "All" members.
       /// </summary>
       internal interface IExtensionMethodsSequenceUsage
       {
           IEnumerable<TUsed> UsedByAny<TUsed, TUser>(IEnumerable<TUsed> codeElementsUsed, IEnumerable<TUser> codeElementsUser) 
               where TUsed : class, ICodeElement
               where TUser : class, IUser;


           IEnumerable<TUsed> UsedByAll<TUsed, TUser>(IEnumerable<TUsed> codeElementsUsed, IEnumerable<TUser> codeElementsUser) 
               where TUsed : class, ICodeElement
               where TUser : class, IUser;

           IEnumerable<TUsed> IndirectlyUsedByAny<TUsed, TUser>(IEnumerable<TUsed> codeElementsUsed, IEnumerable<TUser> codeElementsUser) 
               where TUsed : class, ICodeElement
               where TUser : class, IUser;

           ICodeMetric<TUsed, ushort> DepthOfIsUsedByAny<TUsed, TUser>(IEnumerable<TUsed> codeElementsUsed, IEnumerable<TUser> codeElementsUser)
             where TUsed : class, ICodeElement
             where TUser : class, IUser;

           IEnumerable<TUser> UsingAny<TUser, TUsed>(IEnumerable<TUser> codeElementsUser, IEnumerable<TUsed> codeElementsUsed) 
               where TUser : class, IUser
               where TUsed : class, ICodeElement;

           IEnumerable<TUser> UsingAll<TUser, TUsed>(IEnumerable<TUser> codeElementsUser, IEnumerable<TUsed> codeElementsUsed)
               where TUser : class, IUser
               where TUsed : class, ICodeElement;

           IEnumerable<TUser> IndirectlyUsingAny<TUser, TUsed>(IEnumerable<TUser> codeElementsUser, IEnumerable<TUsed> codeElementsUsed) 
               where TUser : class, IUser
               where TUsed : class, ICodeElement;

           ICodeMetric<TUser, ushort> DepthOfIsUsingAny<TUser, TUsed>(IEnumerable<TUser> codeElementsUser, IEnumerable<TUsed> codeElementsUsed)
             where TUser : class, IUser
             where TUsed : class, ICodeElement;


           IEnumerable<TTagged> TaggedWithAnyAttributes<TTagged>(IEnumerable<TTagged> codeElementsTagged, IEnumerable<IType> typesAttribute) 
               where TTagged : class, IAnnotationTarget;
           IEnumerable<TTagged> TaggedWithAllAttributes<TTagged>(IEnumerable<TTagged> codeElementsTagged, IEnumerable<IType> typesAttribute) 
               where TTagged : class, IAnnotationTarget;


           IEnumerable<IType> ThatDeriveFromAny(IEnumerable<IType> types, IEnumerable<IType> typesBase);
           IEnumerable<IType> ThatDirectlyDeriveFromAny(IEnumerable<IType> types, IEnumerable<IType> typesBase);

           ICodeMetric<IType, ushort> DepthOfDeriveFromAny(IEnumerable<IType> types, IEnumerable<IType> typesBase);

           IEnumerable<IType> ThatImplementAny(IEnumerable<IType> types, IEnumerable<IType> interfaces);
           IEnumerable<IType> ThatImplementAll(IEnumerable<IType> types, IEnumerable<IType> interfaces);

           IEnumerable<IMethod> ThatAssignAnyFields(IEnumerable<IMethod> methods, IEnumerable<IField> fields);
           IEnumerable<IMethod> ThatIndirectlyAssignAnyFields(IEnumerable<IMethod> methods, IEnumerable<IField> fields);
           ICodeMetric<IMethod, ushort> DepthOfAssignAnyFields(IEnumerable<IMethod> methods, IEnumerable<IField> fields);

           IEnumerable<IMethod> ThatCreateAny(IEnumerable<IMethod> methods, IEnumerable<IType> typesCreated);
           IEnumerable<IMethod> ThatIndirectlyCreateAny(IEnumerable<IMethod> methods, IEnumerable<IType> typesCreated);
           ICodeMetric<IMethod, ushort> DepthOfCreateAny(IEnumerable<IMethod> methods, IEnumerable<IType> typesCreated);
       }
   }
}
