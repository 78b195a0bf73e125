using System;
using System.Collections.Generic;
using NDepend.UI.Panels.Matrix.SessionContext;
using NDepend.UI.Top.KernelImpl;

namespace NDepend.UI.Panels.Matrix
{
    /// <summary>
    /// The controller of the dependency matrix over the session's code base. Only what the data
    /// provider sets up when the issues are computed is written yet: the undo list of the matrix
    /// states. The sub-matrix and the two headers are not built yet (null).
    /// </summary>
    public class MatrixController
    {
        public MatrixController(Kernel kernel, object parent, out object subMatrixController, out object headerControlHorizontal, out object headerControlVertical)
        {
            Kernel = kernel;
            subMatrixController = null;
            headerControlHorizontal = null;
            headerControlVertical = null;
        }

        public Kernel Kernel { get; }

        public SessionContextMatrixController SessionContextMatrixController { get; } = new SessionContextMatrixController();
    }
}

namespace NDepend.UI.Panels.Matrix.SessionContext
{
    /// <summary>
    /// One state of the matrix the user can go back to.
    /// </summary>
    public class SessionContextStateMatrixItem
    {
    }

    /// <summary>
    /// The undo and redo lists of the matrix states.
    /// </summary>
    public class SessionContextMatrixController
    {
        List<SessionContextStateMatrixItem> m_UndoItems = new List<SessionContextStateMatrixItem>();
        List<SessionContextStateMatrixItem> m_RedoItems = new List<SessionContextStateMatrixItem>();

        public void SetUndoMatrixItems(List<SessionContextStateMatrixItem> undoItems, List<SessionContextStateMatrixItem> redoItems)
        {
            m_UndoItems = undoItems ?? new List<SessionContextStateMatrixItem>();
            m_RedoItems = redoItems ?? new List<SessionContextStateMatrixItem>();
        }
    }
}
