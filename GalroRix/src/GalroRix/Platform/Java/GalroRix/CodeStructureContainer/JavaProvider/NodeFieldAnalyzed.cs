/*
 * NodeFieldAnalyzed is a field node that is public from construction and named by its constructor.
 * It collects the MemberAccess records that target it in a set created on the first addition. It
 * also carries a visited flag, annotations, a declaring file and an artificial flag. Its
 * secondPass turns the inherited user list into an array.
 */
using System;
using System.Collections.Generic;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class NodeFieldAnalyzed : NDepend.Core.CodeModelImpl.NodeField
    {
        
        private HashSet<MemberAccess> memberAccessTargetingMe;
        public bool visited = false;
        public List<string> annotaions = new List<string>();
        public string Declfile = null;
        private Boolean m_isArtificial;

        public NodeFieldAnalyzed(string name)
        {
            m_KindOfNode = NDepend.Core.CodeModelImpl.KindOfNode.Field;
            m_Name = name;
            SetBooleanAttribute(NDepend.Core.CodeModelImpl.BooleanAttributes1.IsPublic);
        }


        public void addMemberAccessTargetingMe(MemberAccess ma)
        {
            if (memberAccessTargetingMe == null)
            {
                memberAccessTargetingMe = new HashSet<MemberAccess>();
            }
            // Being a HashSet, adding the same MemberAccess object twice keeps a single entry.
            memberAccessTargetingMe.Add(ma);
        }

        public void SetArtificial(bool isArtificial)
        {
            m_isArtificial = isArtificial;
        }

        public bool isArtificial()
        {
            return m_isArtificial;
        }


        public void secondPass()
        {
            TransformListOfUserUsedToArray();
        }


    
}
}
