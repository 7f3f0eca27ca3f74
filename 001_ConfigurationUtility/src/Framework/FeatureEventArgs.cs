/*
 * Carries one value of any type with an event; the constructor stores it in Data, which callers
 * can later replace.
 */
namespace ConfigurationUtility.Framework
{
    using System;

    public class FeatureEventArgs <T> : EventArgs
    {
        public T Data { get; set; }

        public FeatureEventArgs(T data)
        {
            LoggingSystem.Log.Enter();

            Data = data;

            LoggingSystem.Log.Exit();
        }
    }
}
