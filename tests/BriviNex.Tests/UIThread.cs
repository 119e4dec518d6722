using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace BriviNex.Tests
{
    /// <summary>
    /// Runs the tests' forms on one thread, as a program has one UI thread: Mono's WinForms posts
    /// to the thread that first used it, while the test runner runs tests on several threads.
    /// </summary>
    internal static class UIThread
    {
        private static readonly BlockingCollection<Action> Actions = new BlockingCollection<Action>();

        static UIThread()
        {
            var thread = new Thread(() =>
            {
                foreach (Action action in Actions.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs the action on the UI thread and returns when it ends, with its exception.
        /// </summary>
        public static void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Actions.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        error = ExceptionDispatchInfo.Capture(exception);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
        }
    }
}
