/*
 * DependencyInfo holds one dependency record: an opcode number, an owner, two names, a descriptor
 * and a field flag. All of them are public fields that the constructor fills exactly as given.
 */
using Mono.Cecil;
using NDepend.CodeModel;
using NDepend.Path;
using NDepend.Helpers.SourceCode;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Core;
using System.Xml.XPath;
using NDepend.Analysis;
using System.Reflection.Metadata;
using NDepend.Core.CodeModelImpl;


namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class DependencyInfo
    {

        public int m_opcode;
        public string m_owner;
        public string m_name;
        public string m_name2;
        public string m_desc;

        /// <summary>
        /// Copied unchanged from the constructor's last argument, field; nothing in this class
        /// reads it.
        /// </summary>
        public bool m_field;

        public DependencyInfo(int code, string owner, string name, string name2, string desc, bool field)
        {
            this.m_opcode = code;
            this.m_owner = owner;
            this.m_name = name;
            this.m_name2 = name2;
            this.m_desc = desc;
            this.m_field = field;
        }


    }

}
