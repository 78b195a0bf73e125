/*
 * Two memberless marker attributes, each allowed on classes, structs, enums, constructors,
 * methods, fields, interfaces and delegates, but not on assemblies or properties.
 */
using System;
namespace NDepend.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public sealed class CannotDecreaseVisibilityAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public sealed class IsNotDeadCodeAttribute : Attribute { }
}
