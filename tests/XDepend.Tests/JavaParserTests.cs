using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider;
using Xunit;

namespace XDepend.Tests
{
    // The Java platform starts SourceAnalyzer/JavaParser on the workspace JavaSourceAnalyzer writes
    // (a .classpath with one src entry per source root, the sources copied into package folders)
    // and reads what it writes: index.xml maps each XML file to its copied source, and
    // SourceFileParser reads types, members with their lines and metrics, and the calls and field
    // accesses the dependency pass resolves by owner and signature.
    public class JavaParserTests
    {
        [Fact]
        public void ParserWritesTheSampleTypesMembersMetricsAndDependencies()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "XDepend.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            string sample = Path.Combine(root, "tests/Samples/JavaSample/src");
            string output = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string workspace = output + "/w1";
            string src = workspace + "/solution/JavaSample/src1";
            foreach (string file in Directory.EnumerateFiles(sample, "*.java", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(src, Path.GetRelativePath(sample, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // A constructor that starts with this(...) does not run the field initialisers.
            File.WriteAllText(src + "/sample/app/Sub.java", "package sample.app; class Sub { java.util.List<String> l = new java.util.ArrayList<>(); Sub() { this(1); } Sub(int x) { } }");
            // The .classpath from JavaSourceAnalyzer's template, written in UTF-8 as it writes it: a strict XML reader loads it.
            string classpath = (string)typeof(JavaSourceAnalyzer).GetMethod("GetClassPathTemplate", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new JavaSourceAnalyzer(new NDepend.Helpers.ReadOnlyWrappedList<string>(new List<string>())), null);
            File.WriteAllText(workspace + "/solution/.classpath", classpath.Replace("$sources", "<classpathentry kind=\"src\" path=\"JavaSample/src1\"/>")
                .Replace("$libs", "<classpathentry kind = \"con\" path = \"org.eclipse.jdt.launching.JRE_CONTAINER\" />"));
            new XmlDocument().Load(workspace + "/solution/.classpath");

            var start = new ProcessStartInfo(AppContext.BaseDirectory + "SourceAnalyzer/JavaParser") { WorkingDirectory = AppContext.BaseDirectory + "SourceAnalyzer" };
            foreach (string arg in new[] { "-data", workspace, "-clean", "-output", output })
                start.ArgumentList.Add(arg);
            Process.Start(start).WaitForExit();

            var index = new XmlDocument();
            index.Load(output + "/index.xml");
            XmlElement Type(string source)
            {
                var doc = new XmlDocument();
                doc.Load(Path.Combine(output, index.SelectNodes("//file").Cast<XmlElement>()
                    .Single(f => f.GetAttribute("path") == src + source).GetAttribute("name")));
                // SourceFileParser reads up to the end tag of a type, method or field: none may be self-closed.
                Assert.DoesNotContain(doc.SelectNodes("//type|//method|//field").Cast<XmlElement>(), e => e.IsEmpty);
                return doc.DocumentElement;
            }

            var drawing = Type("/sample/app/Drawing.java");
            Assert.Equal("sample.app.Drawing", drawing.GetAttribute("name"));
            var method = (XmlElement)drawing.SelectSingleNode("method[@name='totalArea(double)']");
            Assert.Equal(("21", "30"), (method.GetAttribute("s"), method.GetAttribute("e")));
            var metrics = (XmlElement)method.SelectSingleNode("metrics");
            Assert.Equal(("3", "5", "1"), (metrics.GetAttribute("cc"), metrics.GetAttribute("loc"), metrics.GetAttribute("cm")));
            Assert.NotNull(method.SelectSingleNode("dm[@s='area()'][@p='sample.shapes.Shape']"));
            Assert.NotNull(method.SelectSingleNode("f[@s='shapes'][@p='sample.app.Drawing']"));
            Assert.NotNull(drawing.SelectSingleNode("field[@name='count'][@type='int'][@s='12']"));
            // The field initialiser's new ArrayList<>() runs in the default constructor.
            Assert.NotNull(drawing.SelectSingleNode("method[@name='Drawing()']/dm[@s='ArrayList()'][@p='java.util.ArrayList']"));
            var sub = Type("/sample/app/Sub.java");
            Assert.Equal((0, 1), (sub.SelectNodes("method[@name='Sub()']/dm[@s='ArrayList()']").Count, sub.SelectNodes("method[@name='Sub(int)']/dm[@s='ArrayList()']").Count));
            Assert.NotNull(Type("/sample/shapes/Circle.java").SelectSingleNode("extends/extend[@name='sample.shapes.Shape']"));
            Directory.Delete(output, true);
        }
    }
}
