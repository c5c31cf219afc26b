using System;

namespace MovieMaker.LogFactory.ITF
{
    public interface ILog
    {
        void Log(LogType type, string message, Exception ex = null);
    }
}
