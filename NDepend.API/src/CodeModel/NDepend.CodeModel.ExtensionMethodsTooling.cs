using NDepend.ReservedLowLevel;

namespace NDepend.CodeModel
{
    public static class ExtensionMethodsTooling
    {
        /// <summary>
        /// Unassigned (null!) until API initialization runs, so each member calls
        /// EnsureAPIInitialized before using it.
        /// </summary>
        internal static IExtensionMethodsTooling s_ExtensionMethodsDelegatedImpl = null!;

        /// <inheritdoc cref="TryOpenSource(ICodeElement, out string)" />
        public static bool TryOpenSource(this ICodeElement codeElement)
        {
            APIInitializer.EnsureAPIInitialized();
            // Discards the failure reason. Callers who need to know why opening failed should use
            // the overload that outputs the reason.
            return codeElement.TryOpenSource(out _);
        }

        /// <summary>
        /// <para>
        /// Tries to open the source file where this <see cref="ICodeElement"/> is declared in source code.
        /// </para>
        /// <para>
        /// Failure can be caused by many reasons, including the source code related to the code element can't be found.
        /// </para>
        /// </summary>
        /// <param name="codeElement"></param>
        /// <param name="failureReason">When <see cref="ExtensionMethodsTooling.TryOpenSource(ICodeElement, out string)"/> returns false, 
        /// <paramref name="failureReason"/> can be used to get the reason of the failure.</param>
        public static bool TryOpenSource(this ICodeElement codeElement, out string failureReason)
        {
            APIInitializer.EnsureAPIInitialized();
            // failureReason is set by the delegated implementation, and it is only meaningful when
            // this returns false.
            return s_ExtensionMethodsDelegatedImpl.TryOpenSource(codeElement, out failureReason);
        }

        /// <inheritdoc cref="TryCompareSourceWith(ISourceDecl, ISourceDecl, out string)" />
        public static bool TryCompareSourceWith(this ISourceDecl sourceDecl, ISourceDecl sourceDeclOther)
        {
            APIInitializer.EnsureAPIInitialized();
            // Same behaviour as the full overload, with the reason thrown away.
            return sourceDecl.TryCompareSourceWith(sourceDeclOther, out _);
        }

        /// <summary>
        /// Tries to open a diff view using the source files where the two <see cref="ICodeElement"/>s are 
        /// declared in source code. 
        /// </summary>
        /// <param name="sourceDecl"></param>
        /// <param name="sourceDeclOther"></param>
        /// <param name="failureReason">When <see cref="ExtensionMethodsTooling.TryCompareSourceWith(ISourceDecl, ISourceDecl, out string)"/> returns false, 
        /// <paramref name="failureReason"/> can be used to get the reason of the failure.</param>
        public static bool TryCompareSourceWith(
            this ISourceDecl sourceDecl, ISourceDecl sourceDeclOther, out string failureReason)
        {
            APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.TryCompareSourceWith(sourceDecl, sourceDeclOther, out failureReason);
        }

        /// <summary>
        /// Public, unlike the sequence-usage contract, although the field that holds an
        /// implementation of it is internal.
        /// </summary>
        public interface IExtensionMethodsTooling
        {
            bool TryOpenSource(ICodeElement codeElement, out string failureReason);
            bool TryCompareSourceWith(ISourceDecl sourceDecl, ISourceDecl sourceDeclOther, out string failureReason);
        }
    }
}
