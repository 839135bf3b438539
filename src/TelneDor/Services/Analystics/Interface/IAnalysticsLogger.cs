using System.Collections.Generic;

namespace TelneDor.Services.Analystics.Interface
{
    /// <summary>
    /// One analytics SDK: it takes events while Availiable answers true.
    /// </summary>
    public interface IAnalysticsLogger
    {
        bool Availiable();

        void LogEvent(string eventId, Dictionary<string, object> parameters = null, bool timed = false);
    }
}
