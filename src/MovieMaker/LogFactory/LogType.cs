namespace MovieMaker.LogFactory
{
    public enum LogType
    {
        Trace,
        INFO,
        Warning,
        WARN,
        Error,
        ERROR,
    }
}
