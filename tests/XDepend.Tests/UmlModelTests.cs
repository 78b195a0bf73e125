using System.IO;
using UMLChecker.Parser;
using Xunit;

namespace XDepend.Tests
{
    // The UML design check (Java platform) compares the code with the classes an XMI model
    // declares, by full name: the parser must give each class its dotted package path.
    public class UmlModelTests
    {
        [Fact]
        public void NestedPackagesGiveClassesTheirDottedFullName()
        {
            string xmi = Path.GetTempFileName();
            File.WriteAllText(xmi,
                "<uml:Model xmlns:xmi=\"http://www.omg.org/spec/XMI/20131001\" xmlns:uml=\"http://www.omg.org/spec/UML/20131001\" name=\"m\">" +
                "<packagedElement xmi:type=\"uml:Package\" xmi:id=\"p1\" name=\"shop\">" +
                "<packagedElement xmi:type=\"uml:Package\" xmi:id=\"p2\" name=\"orders\">" +
                "<packagedElement xmi:type=\"uml:Class\" xmi:id=\"c1\" name=\"Order\"><ownedAttribute xmi:id=\"f1\" name=\"total\"><type href=\"pathmap://UML_LIBRARIES/UMLPrimitiveTypes.library.uml#Real\"/></ownedAttribute></packagedElement>" +
                "</packagedElement></packagedElement></uml:Model>");

            var parser = new XMIParser();
            parser.ParseXMIFile(xmi);

            var type = Assert.Single(parser.Model.Types);
            Assert.Equal("shop.orders.Order", type.FullName);
            // An attribute typed by a primitive (a child element) has no type attribute.
            Assert.Equal("total", Assert.Single(type.Fields).Name);
        }
    }
}
