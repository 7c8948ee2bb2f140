/*
 * Extension methods that mark a task's failure as observed, by reading its Exception in a
 * continuation that runs only on fault, then hand back the same task for chaining.
 */
using System.Threading.Tasks;

namespace Brilavel.EsuControl.Core.Common
{
    public static class TaskHelpers
    {
        public static Task IgnoreExceptions(this Task task)
        {
            if (task != null)
            {
                task.ContinueWith(t => { var temp = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
            }
            return task;
        }

        public static Task<TResult> IgnoreExceptions<TResult>(this Task<TResult> task)
        {
            IgnoreExceptions((Task)task);
            return task;
        }
    }
}
