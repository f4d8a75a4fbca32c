using System;
using System.Drawing;
using System.Linq;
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

        /// <summary>
        /// Runs once for the whole test run and returns only when the form is shown and its loop is
        /// ready to take Invoke calls.
        /// </summary>
        static Ui()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            // The UI thread must not touch Ui's statics while this constructor runs (it would wait for it).
            Form created = null;
            Thread thread = new Thread(() =>
            {
                // No border: under Xvfb there is no window manager, and Mono then sizes a bordered form's client
                // window like the whole form, so the GL surface would not be the 480x640 client area.
                created = new Form { ClientSize = new Size(480, 640), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), FormBorderStyle = FormBorderStyle.None };
                // Shown, not Load: right after Load, Mono's Invoke still runs on the calling thread.
                created.Shown += (s, e) => ready.Set();
                // Application.Run keeps this thread in the form's message loop for the rest of the
                // run.
                Application.Run(created);
            });
            // A background thread, so the endless loop does not keep the test process from
            // exiting.
            thread.IsBackground = true;
            // WinForms needs its UI thread in a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            // Assigned on the calling thread only after Shown, so no test sees the form before its
            // loop runs.
            form = created;
        }

        /// <summary>The test program's window (480x640, the device's VGA screen).</summary>
        public static Form Form
        {
            get { return form; }
        }

        public static void Do(Action action)
        {
            // Invoke blocks until the action has run on the UI thread and rethrows its exception
            // on the calling thread, so an assertion inside fails the test.
            form.Invoke(action);
        }

        public static T Do<T>(Func<T> func)
        {
            return (T)form.Invoke(func);
        }

        /// <summary>A quick tap at the form's client point: down and up in one go on the UI thread, so that a busy
        /// frame can't stretch it past the time after which the program takes it for no click.</summary>
        public static void Click(int x, int y)
        {
            Do(() =>
            {
                Raise("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                Raise("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            });
        }

        /// <summary>A tap on the middle of a control, at its place on the form; then the transitions it starts
        /// (windows and dialogs shown or hidden) run to their end.</summary>
        public static void Tap(Renderer.Controls.Control control)
        {
            Rectangle r = Do(() => control.ToScreenBounds());
            // Integer halves: a control 25 wide at x 10 is tapped at x 22.
            Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            Settle();
        }

        public static void Settle()
        {
            // At most 50 polls 100 ms apart (5 s in all); then 300 ms more for the last frames.
            for (int i = 0; i < 50 && Do(() => Renderer.Core.ViewArea.Current.MessageServer.Controls.Any(c => c.IsAnimated)); i++)
                Wait(100);
            Wait(300);
        }

        /// <summary>The topmost shown window, menu or dialog of the type.</summary>
        public static T Top<T>() where T : Renderer.Controls.Control
        {
            // The last visible one in the list is taken as the topmost; null when none is shown.
            return Do(() => Renderer.Core.ViewArea.Current.MessageServer.Controls.OfType<T>().LastOrDefault(c => c.Visible));
        }

        /// <summary>A field of the object, public or not (the screens keep their rows in fields).</summary>
        public static object Get(object o, string name)
        {
            // GetField does not return a base type's private fields, so each base type is asked in
            // turn.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (f != null)
                    return f.GetValue(o);
            }
            // Throws instead of returning null, so a renamed field fails at the lookup rather than
            // in a later cast.
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>
        /// Unlike Click, each step of a press, move or release runs as its own call, so frames can
        /// run between them.
        /// </summary>
        public static void Press(int x, int y)
        {
            Raise("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        public static void Move(int x, int y)
        {
            Raise("OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
        }

        public static void Release(int x, int y)
        {
            Raise("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        /// <summary>A drag from one point to another in the given number of steps.</summary>
        public static void Drag(int x1, int y1, int x2, int y2, int steps)
        {
            Press(x1, y1);
            for (int i = 1; i <= steps; i++)
            {
                Wait(15);
                // Integer steps end exactly on the target: from 400 to 100 in 6 steps gives 350,
                // 300, 250, 200, 150, 100.
                Move(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
            }
            Wait(15);
            Release(x2, y2);
        }

        /// <summary>A key pressed and released on the form, as the device's keys send it.</summary>
        public static void Key(Keys key)
        {
            Raise("OnKeyDown", new KeyEventArgs(key));
            Raise("OnKeyUp", new KeyEventArgs(key));
        }

        public static void Type(string text)
        {
            foreach (char c in text)
                Raise("OnKeyPress", new KeyPressEventArgs(c));
        }

        private static void Raise(string method, EventArgs e)
        {
            // The On... methods are protected on Control, so they can only be reached through
            // reflection with NonPublic.
            Do(() => typeof(System.Windows.Forms.Control)
                .GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(form, new object[] { e }));
        }

        /// <summary>What the screen shows in the form's client area (what the user sees).</summary>
        public static Bitmap Screenshot()
        {
            Point origin = Do(() => form.PointToScreen(Point.Empty));
            // The caller owns the returned bitmap and must dispose it.
            Bitmap bitmap = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.CopyFromScreen(origin, Point.Empty, bitmap.Size);
            return bitmap;
        }

        /// <summary>Lets the UI thread run (timers, ticks, rendering) for the given time.</summary>
        public static void Wait(int milliseconds)
        {
            // The test thread sleeps while the UI thread runs freely.
            Thread.Sleep(milliseconds);
            // The empty call returns only once the UI thread takes it, so the test then goes on
            // from a point where that thread is idle.
            Do(() => { });
        }
    }
}
