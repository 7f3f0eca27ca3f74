/*
 * Holds a lazily created value that is rebuilt on first use after each
 * SessionManager.StartNewSession, because every new session replaces the Lazy with a fresh one.
 * Within a session the factory runs once, even across threads.
 */
using System;
using System.Threading;

namespace ConfigurationUtility.LoggingSystem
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
            _instance = new Lazy<T>(valueFactory, LazyThreadSafetyMode.ExecutionAndPublication);
        }
    }
}
