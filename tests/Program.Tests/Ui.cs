using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Forms;

namespace Program.Tests
{
    // Runs code that shows a WinForms dialog on one lasting STA thread with a WinForms
    // synchronization context, as a host's UI thread. Mono binds that context to the first
    // thread that uses it, so every dialog must run on the same thread.
    public static class Ui
    {
        static readonly BlockingCollection<Action> jobs = new BlockingCollection<Action>();

        static Ui()
        {
            var t = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (var job in jobs.GetConsumingEnumerable()) job();
            });
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        public static void Run(Action fn) => Run<object>(() => { fn(); return null; });

        public static T Run<T>(Func<T> fn)
        {
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            jobs.Add(() =>
            {
                try { result = fn(); } catch (Exception e) { error = e; } finally { done.Set(); }
            });
            if (!done.Wait(TimeSpan.FromSeconds(60))) throw new TimeoutException("dialog did not close");
            if (error != null) throw error;
            return result;
        }
    }
}
