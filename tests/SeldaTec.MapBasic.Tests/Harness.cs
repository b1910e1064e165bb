using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SeldaTec.MapBasic.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeldaTec.MapBasic.Tests
{
    /// <summary>
    /// The example's main window, started once on its own UI thread with a message loop, so
    /// ComsStatic is set up as the program does it. Tests run UI work there through Do.
    /// </summary>
    public static class Ui
    {
        public static MainForm Main;
        public static readonly Said Said;

        static Ui()
        {
            // The UI thread must not touch this class while its static constructor runs.
            ManualResetEvent shown = new ManualResetEvent(false);
            MainForm main = null;
            Said said = new Said();
            Thread thread = new Thread(() =>
            {
                main = new MainForm();
                ComsStatic.Instance.SetIMessageInterface(said);
                main.Shown += (s, e) => shown.Set();
                Application.Run(main);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne();
            Main = main;
            Said = said;
        }

        public static void Do(Action action)
        {
            Main.Invoke(action);
        }

        public static T Do<T>(Func<T> func)
        {
            return (T)Main.Invoke(func);
        }

        /// <summary>
        /// Waits on the test thread while the UI thread runs timers and paints.
        /// </summary>
        public static void Wait(int ms)
        {
            Thread.Sleep(ms);
            Do(() => { });
        }

        public static T Find<T>(Control parent) where T : Control
        {
            return All(parent).OfType<T>().FirstOrDefault();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in All(c)) yield return child;
            }
        }
    }

    /// <summary>
    /// The message interface the tests hand in: it keeps what the library says.
    /// </summary>
    public class Said : IMessageInterface
    {
        public readonly List<string> Lines = new List<string>();

        public void ShowInfo(string msg)
        {
            Lines.Add("info:" + msg);
        }

        public void ShowError(string msg)
        {
            Lines.Add("error:" + msg);
        }
    }
}
