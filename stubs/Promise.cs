// Stand-in for the RSG promise library, which NuGet does not serve: the members that the service
// calls, over a TaskCompletionSource.
using System;
using System.Threading.Tasks;

namespace RSG
{
    public interface IPromise
    {
        /// <summary>
        /// Runs the handler once if the promise is rejected.
        /// </summary>
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        /// <summary>
        /// Runs the handler once with the value; the promise returned is rejected when this one
        /// is, or when the handler throws.
        /// </summary>
        IPromise Then(Action<T> onResolved);
    }

    /// <summary>
    /// A handler attached before or after the promise settles runs once.
    /// </summary>
    public class Promise<T> : IPromise<T>
    {
        private readonly TaskCompletionSource<T> source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

        public void Resolve(T value)
        {
            this.source.SetResult(value);
        }

        public void Reject(Exception ex)
        {
            this.source.SetException(ex);
        }

        public IPromise Then(Action<T> onResolved)
        {
            return new Promise(this.source.Task.ContinueWith(task => onResolved(task.GetAwaiter().GetResult())));
        }
    }

    internal class Promise : IPromise
    {
        private readonly Task task;

        internal Promise(Task task)
        {
            this.task = task;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return new Promise(this.task.ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    onRejected(task.Exception.InnerException);
                }
            }));
        }
    }
}
