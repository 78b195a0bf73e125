namespace NDepend.Base {
    /// <summary>
    /// The product's panels that the Visual Studio tool windows show.
    /// </summary>
    public enum PanelKind {
        StartPage,
        Dashboard,
        AIPanel,
        Treemap,
        Matrix,
        Graph,
        Help,
        QueryExplorer,
        QueryRuleEditor,
        ClassBrowser,
        Information,
        ProjectProperties,
        ErrorList,
        Search
    }
}
