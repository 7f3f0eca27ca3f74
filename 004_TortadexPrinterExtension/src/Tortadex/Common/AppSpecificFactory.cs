using System;
using System.Collections.Generic;

namespace Tortadex.Common
{
    public static class AppSpecificFactory
    {
        private static Dictionary<Type, Func<Object>> _factories;

        static AppSpecificFactory()
        {
            Init();
        }

        private static void Init()
        {
            _factories = new Dictionary<Type, Func<Object>>();
        }

        public static T Make<T>() where T : class
        {
            if (_factories.ContainsKey(typeof(T)))
            {
                return (T)_factories[typeof(T)].Invoke();
            }
            throw new KeyNotFoundException(string.Format("AppSpecificFactory.Make: Failed to find T={0}.", typeof(T)));
        }

        public static void SetFactory<T>(Func<T> factory) where T : class
        {
            _factories[typeof(T)] = factory;
        }
    }
}
