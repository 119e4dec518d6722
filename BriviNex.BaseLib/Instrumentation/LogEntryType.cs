namespace BriviNex.BaseLib.Instrumentation
{
    /// <summary>
    /// The kind of a log entry, as in an event log.
    /// </summary>
    public enum LogEntryType
    {
        Error,
        Warning,
        Information,
        SuccessAudit,
        FailureAudit,
    }
}
