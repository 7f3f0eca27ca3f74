/*
 * Carries one value of any type with an event; the constructor stores it in Data, which callers
 * can later replace.
 */
namespace Tortadex.Common.Features
{
    using System;

    public class FeatureEventArgs<T> : EventArgs
    {
        public T Data { get; set; }

        public FeatureEventArgs(T data)
        {
            Data = data;
        }
    }
}
