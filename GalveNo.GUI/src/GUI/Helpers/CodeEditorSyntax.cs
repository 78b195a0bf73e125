namespace GalveNo.GUI
{
    /// <summary>
    /// The highlighting (AvaloniaEdit .xshd) of the query editor and the source views, for the
    /// light and the dark theme.
    /// </summary>
    public static class CodeEditorSyntax
    {
        public static string Syntax => Build("#008000", "#A31515", "#0000FF", "#2B91AF");

        public static string SyntaxDark => Build("#57A64A", "#D69D85", "#569CD6", "#4EC9B0");

        private static string Build(string comment, string text, string keyword, string type)
        {
            return "<?xml version=\"1.0\"?>" +
                "<SyntaxDefinition name=\"CSharpCustom\" extensions=\".cs\" xmlns=\"http://icsharpcode.net/sharpdevelop/syntaxdefinition/2008\">" +
                "<Color name=\"Comment\" foreground=\"" + comment + "\"/>" +
                "<Color name=\"String\" foreground=\"" + text + "\"/>" +
                "<Color name=\"Keyword\" foreground=\"" + keyword + "\"/>" +
                "<Color name=\"Type\" foreground=\"" + type + "\"/>" +
                "<RuleSet>" +
                "<Span color=\"Comment\" begin=\"//\"/>" +
                "<Span color=\"Comment\" multiline=\"true\" begin=\"/\\*\" end=\"\\*/\"/>" +
                "<Span color=\"String\"><Begin>\"</Begin><End>\"</End><RuleSet><Span begin=\"\\\\\" end=\".\"/></RuleSet></Span>" +
                "<Keywords color=\"Keyword\">" +
                "<Word>from</Word><Word>where</Word><Word>select</Word><Word>let</Word><Word>orderby</Word>" +
                "<Word>descending</Word><Word>in</Word><Word>new</Word><Word>warnif</Word><Word>count</Word>" +
                "<Word>true</Word><Word>false</Word><Word>null</Word><Word>return</Word><Word>if</Word><Word>else</Word>" +
                "<Word>class</Word><Word>struct</Word><Word>enum</Word><Word>public</Word><Word>private</Word>" +
                "<Word>protected</Word><Word>static</Word><Word>const</Word><Word>void</Word><Word>var</Word>" +
                "<Word>for</Word><Word>while</Word><Word>switch</Word><Word>case</Word><Word>break</Word>" +
                "<Word>namespace</Word><Word>using</Word><Word>import</Word><Word>package</Word><Word>fn</Word>" +
                "</Keywords>" +
                "<Keywords color=\"Type\">" +
                "<Word>int</Word><Word>bool</Word><Word>string</Word><Word>double</Word><Word>char</Word>" +
                "<Word>Application</Word><Word>Types</Word><Word>Methods</Word><Word>Fields</Word><Word>Namespaces</Word>" +
                "<Word>Projects</Word><Word>Issues</Word>" +
                "</Keywords>" +
                "</RuleSet>" +
                "</SyntaxDefinition>";
        }
    }
}
