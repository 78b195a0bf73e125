namespace NDepend.CodeModel;

/// <summary>
/// Gets an annotation target, can be a project, a package, a type, a method or a field.
/// </summary>
public interface IAnnotationTarget : ICodeElement
{
    /// <summary>
    /// Checks if the annotation target is marked with an attribute of a given 
    /// type, or any type derived from the given type.
    /// </summary>
    /// <param name="attributeClass">Any attribute class within or imported to the code base.</param>
    /// <returns><see langword="true"/> if the annotation is found, <see langword="false"/> otherwise</returns>
    bool HasAnnotation(IType attributeClass);

    /// <summary>
    /// Checks if current program element is defined in an annotated scope.    
    /// </summary>
    /// <param name="scope">An attribute class defined in code or declared as 'imported'.</param>
    public bool IsInScope(string scope){ 
        // Default interface implementation. Implementers that do not override this report every
        // element as out of scope, whatever the value of scope is.
        return false;
    }
}
