/*
 * An attribute that holds a code rule query string and a set of flags, and converts itself to and
 * from a CQLQuery XML element. ToXml escapes the query with GetQueryStringXmlFormatted and writes
 * each flag as an XML attribute through GetXml. FromXml reads the flags back and unescapes the
 * element text with ExtractQueryFromInnerXml. Every query that comes in, through the constructor
 * or through FromXml, passes through EnsureCompatibilityWithCQL1_0. Equals and GetHashCode cover
 * the query and the five boolean flags but not TaggedCodeNodeID.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace NDepend.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class CodeRuleAttribute : Attribute
    {
        private string m_CodeRuleString;
        private bool m_Active = true;
        private bool m_DisplayListInReport = true;
        private bool m_DisplayStatInReport = true;
        private bool m_DisplaySelectionViewInReport = false;
        private bool m_IsCriticalRule = false;
        /// <summary>
        /// When this is null, GetXml writes no TaggedCodeElementId attribute, and FromXml sets it
        /// only when that attribute is present.
        /// </summary>
        private int? m_TaggedCodeNodeId = null;

        internal const string TAG_QUERY = "CQLQuery";
        private const string TAG_ACTIVE = "Active";
        private const string TAG_DISPLAY_LIST = "DisplayList";
        private const string TAG_DISPLAY_STAT = "DisplayStat";
        private const string TAG_DISPLAY_SELECTION_VIEW = "DisplaySelectionView";
        private const string TAG_IS_CRITICAL_RULE = "IsCriticalRule";
        private const string TAG_TAGGED_CODE_ELEMENT_ID = "TaggedCodeElementId";

        /// <summary>
        /// A null argument throws NullReferenceException from the Contains call in
        /// EnsureCompatibilityWithCQL1_0.
        /// </summary>
        public CodeRuleAttribute(string codeRuleString) => m_CodeRuleString = EnsureCompatibilityWithCQL1_0(codeRuleString);

        public string CodeRuleString => m_CodeRuleString;
        public bool Active { get => m_Active; set => m_Active = value; }
        public bool DisplayListInReport { get => m_DisplayListInReport; set => m_DisplayListInReport = value; }
        public bool DisplayStatInReport { get => m_DisplayStatInReport; set => m_DisplayStatInReport = value; }
        public bool DisplaySelectionViewInReport { get => m_DisplaySelectionViewInReport; set => m_DisplaySelectionViewInReport = value; }
        public bool IsCriticalRule { get => m_IsCriticalRule; set => m_IsCriticalRule = value; }
        internal int? TaggedCodeNodeID { get => m_TaggedCodeNodeId; set => m_TaggedCodeNodeId = value; }

        internal string ToXml()
        {
            string str = GetQueryStringXmlFormatted(this.m_CodeRuleString);
            return GetXml(str);
        }

        /// <summary>
        /// &amp; is replaced first so the &amp; in the &amp;lt; and &amp;gt; produced later is not
        /// escaped twice; for example "a&lt;b &amp; c" becomes "a&amp;lt;b &amp;amp; c". Each CRLF
        /// becomes the literal text backslash-r backslash-n, which keeps the query on one line,
        /// while a lone CR or LF is left unchanged.
        /// </summary>
        internal static string GetQueryStringXmlFormatted(string str) => 
            str.Replace("&", "&amp;").Replace("\r\n", @"\r\n").Replace("<", "&lt;").Replace(">", "&gt;");

        private string GetXml(string codeRuleString)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Each XML attribute goes on its own line, and bool.ToString writes True or False,
            // which bool.Parse in FromXml reads back.
            stringBuilder.Append("<").Append(TAG_QUERY).Append(" \r\n ");
            stringBuilder.Append(TAG_ACTIVE).Append("=\"").Append(m_Active.ToString()).Append("\" \r\n ");
            stringBuilder.Append(TAG_DISPLAY_LIST).Append("=\"").Append(m_DisplayListInReport.ToString()).Append("\" \r\n ");
            stringBuilder.Append(TAG_DISPLAY_STAT).Append("=\"").Append(m_DisplayStatInReport.ToString()).Append("\" \r\n ");
            stringBuilder.Append(TAG_DISPLAY_SELECTION_VIEW).Append("=\"").Append(m_DisplaySelectionViewInReport.ToString()).Append("\" \r\n ");
            stringBuilder.Append(TAG_IS_CRITICAL_RULE).Append("=\"").Append(m_IsCriticalRule.ToString()).Append("\" \r\n ");
            if (m_TaggedCodeNodeId != null)
            {
                stringBuilder.Append(TAG_TAGGED_CODE_ELEMENT_ID).Append("=\"").Append(((int)m_TaggedCodeNodeId).ToString()).Append("\" \r\n ");
            }
            // The query text is appended unescaped, so it has to come through
            // GetQueryStringXmlFormatted first or a < in the query would break the element.
            stringBuilder.Append(">").Append(codeRuleString).Append("</").Append(TAG_QUERY).Append(">\r\n");
            return stringBuilder.ToString();
        }

        internal static CodeRuleAttribute FromXml(string xmlString)
        {
            CodeRuleAttribute codeRuleAttribute = new CodeRuleAttribute(string.Empty);
            StringReader reader = new StringReader(xmlString);
            XmlTextReader xmlTextReader = new XmlTextReader(reader);
            // An input that carries a DTD makes the reader throw XmlException instead of
            // processing it.
            xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
            xmlTextReader.MoveToContent();
            // Any root other than a CQLQuery element yields null, not an exception.
            if ((xmlTextReader.NodeType != XmlNodeType.Element) || (xmlTextReader.Name != TAG_QUERY))
            {
                return null;
            }
            if (xmlTextReader.MoveToFirstAttribute())
            {
                do
                {
                    // Unknown attributes are ignored, and missing ones keep the defaults of the
                    // fresh instance: Active, list and stat true; selection view and critical
                    // false. A value that bool.Parse or int.Parse cannot read throws
                    // FormatException.
                    switch (xmlTextReader.Name)
                    {
                        case TAG_ACTIVE:
                            codeRuleAttribute.m_Active = bool.Parse(xmlTextReader.Value);
                            break;
                        case TAG_DISPLAY_LIST:
                            codeRuleAttribute.m_DisplayListInReport = bool.Parse(xmlTextReader.Value);
                            break;
                        case TAG_DISPLAY_STAT:
                            codeRuleAttribute.m_DisplayStatInReport = bool.Parse(xmlTextReader.Value);
                            break;
                        case TAG_DISPLAY_SELECTION_VIEW:
                            codeRuleAttribute.m_DisplaySelectionViewInReport = bool.Parse(xmlTextReader.Value);
                            break;
                        case TAG_IS_CRITICAL_RULE:
                            codeRuleAttribute.m_IsCriticalRule = bool.Parse(xmlTextReader.Value);
                            break;
                        case TAG_TAGGED_CODE_ELEMENT_ID:
                            codeRuleAttribute.m_TaggedCodeNodeId = int.Parse(xmlTextReader.Value);
                            break;
                    }
                }
                while (xmlTextReader.MoveToNextAttribute());
                // After the loop the reader is on the last attribute, so it must move back to the
                // element before the content can be read.
                xmlTextReader.MoveToElement();
            }
            string innerXml = xmlTextReader.ReadElementContentAsString();
            codeRuleAttribute.m_CodeRuleString = ExtractQueryFromInnerXml(innerXml);
            return codeRuleAttribute;
        }

        internal static string ExtractQueryFromInnerXml(string innerXml)
        {
            // The literal backslash-r backslash-n pair is restored to CRLF before the single
            // backslash-r and backslash-n cases. In the other order it would become CRLF followed
            // by a second CRLF. Tabs become single spaces.
            string query = innerXml.Replace(@"\r\n", "\r\n").Replace(@"\r", "\r\n").Replace(@"\n", "\r\n").Replace("&amp;", "&").Replace("&gt;", ">").Replace("&lt;", "<").Replace("\t", " ");
            return EnsureCompatibilityWithCQL1_0(query);
        }

        private static string EnsureCompatibilityWithCQL1_0(string query)
        {
            // Example: "IsCalling X or IsCalledBy Y" becomes "IsUsing X or IsUsedBy Y". The
            // replacement is case-sensitive and also hits these names inside longer identifiers.
            if (query.Contains("IsCalling"))
                query = query.Replace("IsCalling", "IsUsing");
            if (query.Contains("IsCalledBy"))
                query = query.Replace("IsCalledBy", "IsUsedBy");
            return query;
        }

        /// <summary>
        /// Adds one of two constants per flag to the query hash, so equal instances hash equally;
        /// TaggedCodeNodeID is left out, as in Equals.
        /// </summary>
        public override int GetHashCode() =>
            m_CodeRuleString.GetHashCode() +
            (m_Active ? 123 : 321) +
            (m_DisplayListInReport ? 1234 : 4321) +
            (m_DisplaySelectionViewInReport ? 12345 : 54321) +
            (m_DisplayStatInReport ? 123456 : 654321) +
            (m_IsCriticalRule ? 1234567 : 7654321);

        public override bool Equals(object obj)
        {
            CodeRuleAttribute other = obj as CodeRuleAttribute;
            if (other == null) return false;
            // String != is ordinal, so queries that differ only in case or whitespace are not
            // equal.
            if (m_CodeRuleString != other.m_CodeRuleString) return false;
            if (m_Active != other.m_Active) return false;
            if (m_DisplayListInReport != other.m_DisplayListInReport) return false;
            if (m_DisplaySelectionViewInReport != other.m_DisplaySelectionViewInReport) return false;
            if (m_DisplayStatInReport != other.m_DisplayStatInReport) return false;
            if (m_IsCriticalRule != other.m_IsCriticalRule) return false;
            return true;
        }
    }
}
