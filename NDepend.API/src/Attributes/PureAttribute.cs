/*
 * A memberless marker attribute that can be applied only to methods.
 */
using System;
namespace NDepend.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PureAttribute : Attribute { }
}
