using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib
{
    /// <summary>
    /// The arguments of an event by which the sender asks its handler for a result.
    /// </summary>
    public class FunctionEventArgs<TResult> : EventArgs
    {
        /// <summary>
        /// The result that the handler gives; the default where no handler gives one.
        /// </summary>
        [CanBeNull]
        public TResult Result { get; set; }
    }

    /// <summary>
    /// The arguments of an event by which the sender asks its handler for a result of an argument.
    /// </summary>
    public class FunctionEventArgs<T1, TResult> : FunctionEventArgs<TResult>
    {
        public FunctionEventArgs(T1 argument1)
        {
            Argument1 = argument1;
        }

        public T1 Argument1 { get; }
    }

    /// <summary>
    /// Raises the events that ask for a result.
    /// </summary>
    public static class FunctionEventArgs
    {
        /// <returns>The result that the handler gave, or the default where there is no handler.</returns>
        public static TResult Invoke<TResult>(object sender, [CanBeNull] EventHandler<FunctionEventArgs<TResult>> handler)
        {
            var e = new FunctionEventArgs<TResult>();
            handler?.Invoke(sender, e);
            return e.Result;
        }

        /// <returns>The result that the handler gave, or the default where there is no handler.</returns>
        public static TResult Invoke<T1, TResult>(object sender, [CanBeNull] EventHandler<FunctionEventArgs<T1, TResult>> handler, T1 arg1)
        {
            var e = new FunctionEventArgs<T1, TResult>(arg1);
            handler?.Invoke(sender, e);
            return e.Result;
        }
    }
}
