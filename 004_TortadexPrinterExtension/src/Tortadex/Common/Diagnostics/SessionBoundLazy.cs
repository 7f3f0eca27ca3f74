/*
 * Holds a lazily created value that SessionManager.StartNewSession discards. Each instance
 * subscribes to OnNewSession and replaces its Lazy there, so the next Instance read runs the
 * factory again.
 */
using System;
using System.Threading;

namespace Tortadex.Common.Diagnostics
{
    public class SessionBoundLazy<T>
    {
        private Lazy<T> _instance;

        public SessionBoundLazy(Func<T> valueFactory)
        {
            SessionManager.OnNewSession += (o, e) => { Init(valueFactory); };
            Init(valueFactory);
        }

        public T Instance
        {
            get { return _instance.Value; }
        }

        private void Init(Func<T> valueFactory)
        {
            // ExecutionAndPublication runs the factory at most once per Lazy, even when threads
            // read Instance at the same time.
            _instance = new Lazy<T>(valueFactory, LazyThreadSafetyMode.ExecutionAndPublication);
        }
    }

    public static class SessionManager
    {
        public static event EventHandler<EventArgs> OnNewSession = (o, e) => { };

        /// <summary>
        /// Drops the logger and the diagnostics settings; both are made again on next use.
        /// </summary>
        public static void StartNewSession()
        {
            OnNewSession(null, null);
        }
    }
}
