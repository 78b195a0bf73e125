using System.Linq;
using System.Reflection;
using GalveNo.API.CodeModel;
using GalveNo.GUI;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// The screens test the kinds the data provider gives against numbers (the prompt builder's
    /// masks, the main view's issue kinds): each kind falls in its own group and no other.
    /// </summary>
    public class KindOfElementTests
    {
        /// <summary>
        /// Unboxing to long requires the private static field to be exactly a long. A missing field
        /// throws.
        /// </summary>
        static long Mask(System.Type type, string name) =>
            (long)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        [Fact]
        public void EachKindFallsInTheGroupItsScreensTestByNumber()
        {
            var groups = new[]
            {
                (Mask(typeof(MainView), "IssueNodeKinds"), new[] { KindOfElement.Severity_Low, KindOfElement.Severity_Medium, KindOfElement.Severity_High, KindOfElement.Severity_Critical, KindOfElement.Severity_Blocker }),
                (Mask(typeof(PromptAssistantPage), "CodeElementKindsMask"), new[] { KindOfElement.MethodPublicStatic, KindOfElement.MethodPrivateVirtual, KindOfElement.MethodConstructorPublic, KindOfElement.FieldPrivatePlain }),
                (Mask(typeof(PromptAssistantPage), "TypeKindsMask"), new[] { KindOfElement.TypePublicClass, KindOfElement.TypePrivateClass, KindOfElement.TypeInterface, KindOfElement.TypeEnumeration, KindOfElement.TypeStructure }),
                (Mask(typeof(PromptAssistantPage), "NamespaceKindMask"), new[] { KindOfElement.Namespace, KindOfElement.NamespaceRootLevelNamespace }),
                (Mask(typeof(PromptAssistantPage), "ProjectKindMask"), new[] { KindOfElement.ProjectAssembly }),
            };
            // Every kind listed is tested against every mask: it must share a bit with its own
            // group's mask and none with any other.
            foreach (var (mask, kinds) in groups)
                foreach (var kind in groups.SelectMany(g => g.Item2))
                    Assert.True((((long)kind & mask) != 0) == kinds.Contains(kind), $"{kind} against {mask}");
            // The Method group tests MethodPublicStatic by bits as well, so the two must overlap.
            Assert.NotEqual(0, (long)(KindOfElement.MethodPublicStatic & KindOfElement.Method));
        }
    }
}
