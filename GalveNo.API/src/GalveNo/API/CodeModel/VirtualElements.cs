using System.Collections.Generic;
using System.IO;

namespace GalveNo.API.CodeModel
{
    /// <summary>
    /// A source file shown as a grouping row of the query result grid when rows are grouped by
    /// file. It is made by the grid, not by the data provider.
    /// </summary>
    public class VirtualFileElement : NodeBaseProxy
    {
        private VirtualFolderElement m_Parent;

        public VirtualFileElement(string filePath)
        {
            FilePath = filePath;
            Name = Path.GetFileName(filePath);
            KindOfNode = KindOfElement.File;
        }

        public List<NodeBaseProxy> Children { get; } = new List<NodeBaseProxy>();

        /// <summary>
        /// The folder that holds the file; setting it puts the file among the folder's children.
        /// </summary>
        public VirtualFolderElement Parent
        {
            get => m_Parent;
            set
            {
                m_Parent?.Children.Remove(this);
                m_Parent = value;
                m_Parent?.Children.Add(this);
            }
        }
    }

    /// <summary>
    /// A folder shown as a grouping row of the query result grid when rows are grouped by folder;
    /// IsRelative marks a folder under the common root of the result's files.
    /// </summary>
    public class VirtualFolderElement : NodeBaseProxy
    {
        private VirtualFolderElement m_Parent;

        public VirtualFolderElement(string folderPath)
        {
            FilePath = folderPath;
            Name = folderPath;
            KindOfNode = KindOfElement.Directory;
        }

        public bool IsRelative { get; set; }

        public List<NodeBaseProxy> Children { get; } = new List<NodeBaseProxy>();

        public VirtualFolderElement Parent
        {
            get => m_Parent;
            set
            {
                m_Parent?.Children.Remove(this);
                m_Parent = value;
                m_Parent?.Children.Add(this);
            }
        }
    }
}
