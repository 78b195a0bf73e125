namespace GalveNo.API.Analysis
{
    /// <summary>
    /// How often an analysis result is kept (HistoricAnalysisResult.PersistRecurrence, stored as
    /// its number): OverWrite keeps only the last one, NEVER keeps none.
    /// </summary>
    public enum LogRecurrence
    {
        OverWrite = 0,
        NEVER = 1,
    }
}
