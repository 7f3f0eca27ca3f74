/*
 * Raises OnNewSession for all subscribers. The empty default handler keeps the raise from failing
 * when there are none.
 */
using System;

namespace ConfigurationUtility.LoggingSystem
{
    public static class SessionManager
    {
        public static event EventHandler<EventArgs> OnNewSession = (o, e) => { };

        public static void StartNewSession()
        {
            OnNewSession(null, null);
        }
    }
}
