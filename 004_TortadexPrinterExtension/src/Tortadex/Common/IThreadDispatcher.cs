using System;

namespace Tortadex.Common
{
    /// <summary>
    /// Runs work on the UI thread; the application registers its implementation with AppSpecificFactory.
    /// </summary>
    public interface IThreadDispatcher
    {
        TResult RunOnUi<TResult>(Func<TResult> func);

        void RunOnUi(Action func);
    }
}
