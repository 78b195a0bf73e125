using NDepend.UI.Panels.Treemap.Base;

namespace NDepend.UI.Panels.Treemap.SessionContext;

public interface ISessionContextTreemapController
{
    /// <summary>
    /// Set the treemap ready to be used for the first time inside a project session.
    /// Clear the session data.
    /// </summary>
    void SetDefault();

    /// <summary>
    /// Stores the state so it can be read back later with GetState.
    /// </summary>
    void SetState(TreemapState state);

    TreemapState GetState();
}
