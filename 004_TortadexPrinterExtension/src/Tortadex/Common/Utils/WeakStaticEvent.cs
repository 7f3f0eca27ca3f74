using System;

namespace Tortadex.Common.Utils
{
    /// <summary>
    /// Subscribes an object to a static event without the event keeping it alive: once the object is
    /// collected, the next raise of the event removes the handler.
    /// </summary>
    public static class WeakStaticEvent
    {
        public static void Subscribe<T>(T target, Action<EventHandler> add, Action<EventHandler> remove, Action<T, object, EventArgs> handle) where T : class
        {
            WeakReference<T> weak = new WeakReference<T>(target);
            EventHandler handler = null;
            handler = (s, e) =>
            {
                T alive;
                if (weak.TryGetTarget(out alive))
                    handle(alive, s, e);
                else
                    remove(handler);
            };
            add(handler);
        }
    }
}
