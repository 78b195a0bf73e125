/*
 * Four marker attributes with no members, each limited by AttributeUsage to certain targets:
 * FullBranchCoveredAttribute to constructors and methods only, the other three also to assemblies,
 * classes and structs.
 */
using System;
namespace NDepend.Attributes
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    public sealed class FullCoveredAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
    public sealed class FullBranchCoveredAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    public sealed class MoreThan95PercentCoveredAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    public sealed class UncoverableByTestAttribute : Attribute {}
}
