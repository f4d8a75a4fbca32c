using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BReminder.Tests
{
    /// <summary>
    /// One WinForms message loop on one thread for every test (a program has one UI thread):
    /// tests hand their work to it with <see cref="Do"/> and let it run with <see cref="Wait"/>.
    /// </summary>
    public static class Ui
    {
        private static Form form;

        static Ui()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                form = new Form { ClientSize = new Size(480, 640), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
                form.Load += (s, e) => ready.Set();
                Application.Run(form);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
        }

        /// <summary>The test program's window (480x640, the device's VGA screen).</summary>
        public static Form Form
        {
            get { return form; }
        }

        public static void Do(Action action)
        {
            form.Invoke(action);
        }

        public static T Do<T>(Func<T> func)
        {
            return (T)form.Invoke(func);
        }

        /// <summary>Lets the UI thread run (timers, ticks, rendering) for the given time.</summary>
        public static void Wait(int milliseconds)
        {
            Thread.Sleep(milliseconds);
            Do(() => { });
        }
    }
}
