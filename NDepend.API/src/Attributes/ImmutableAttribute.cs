/*
 * A memberless marker attribute that can be placed only on classes and structs.
 */
using System;
namespace NDepend.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class ImmutableAttribute : Attribute {}
}
