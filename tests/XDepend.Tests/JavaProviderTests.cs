using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalroRix.CodeStructureContainer.JavaProvider;
using NDepend.CodeModel;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Path;
using NDepend.Project;
using Xunit;

namespace XDepend.Tests
{
    // JavaProviderImpl.Go finds the sample's source folder, has the Java parser read it, and builds
    // the projects: types, methods and fields with their lines and metrics, and what uses what.
    public class JavaProviderTests
    {
        // The project's UML settings: the XMI models the design check compares the code with.
        sealed class DesignValidation : IProjectDesignValidation
        {
            public List<IFilePath> Files = new List<IFilePath>();
            public bool AddUMLFile(IFilePath path) { Files.Add(path); return true; }
            public bool RemoveUMLFile(IFilePath path) => Files.Remove(path);
            public NDepend.Helpers.IReadOnlyList<IFilePath> UMLFiles => new NDepend.Helpers.ReadOnlyWrappedList<IFilePath>(Files);
            public UMLSections UMLSectionsEnabled { get; set; }
            public string GetUMLDescription() => "";
        }

        [Fact]
        public void GoBuildsTheSampleModel()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "XDepend.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            string output = Directory.CreateTempSubdirectory().FullName;
            var input = new PlatformAnalysisInput(new[] { "Directory:" + Path.Combine(root, "tests/Samples/JavaSample") },
                new List<IAbsoluteDirectoryPath>(), output.ToAbsoluteDirectoryPath(), new AnalysisLogger());
            input.UMLSettings = new DesignValidation();

            var result = new JavaProviderImpl().Go(input);
            var app = new NodeApplication(result, input.IdGenerator);

            IType Type(string name) => app.Types.Single(t => t.FullName == name);
            IMethod Method(string name) => app.Methods.Single(m => m.FullName == name);
            var drawing = Type("sample.app.Drawing");
            var shape = Type("sample.shapes.Shape");
            Assert.Equal(new uint[] { 9, 3, 6 }, new[] { drawing, Type("sample.shapes.Circle"), shape }.Select(t => t.SourceDecls.Single().Line));
            Assert.Same(shape, Type("sample.shapes.Square").BaseClass);
            Assert.True(shape.IsAbstract);
            var totalArea = Method("sample.app.Drawing.totalArea(double)");
            Assert.Equal((21u, 5u, 3u), (totalArea.SourceDecls.Single().Line, totalArea.NbLinesOfCode.Value, totalArea.CyclomaticComplexity.Value));
            Assert.Same(Method("sample.shapes.Shape.area()"), totalArea.MethodsCalled.Single());
            Assert.Contains(app.Fields.Single(f => f.FullName == "sample.app.Drawing.count"), Method("sample.app.Drawing.add(Shape)").FieldsUsed);
            Assert.Equal(12u, app.Fields.Single(f => f.FullName == "sample.app.Drawing.count").SourceDecls.Single().Line);
            Assert.Contains(Type("sample.shapes.Circle"), drawing.TypesUsed);
            Assert.True(Type("java.lang.String").IsThirdParty);
            Directory.Delete(output, true);
        }
    }
}
