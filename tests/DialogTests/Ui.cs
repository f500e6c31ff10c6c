using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DialogTests
{
    // Settings and layouts the forms write go to a temp folder for the whole assembly.
    public class TempHome : IDisposable
    {
        readonly string keep = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly string home = Path.Combine(Path.GetTempPath(), "dialogtests-" + Guid.NewGuid().ToString("N"));
        public TempHome() { Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home); }
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", keep);
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }
    }

    [CollectionDefinition("ui")]
    public class UiCollection : ICollectionFixture<TempHome> { }

    static class Ui
    {
        public static T Get<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null) return (T)fi.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }

        // Runs show() (which opens a modal T) on this thread; on each Idle tick a shown message box is
        // closed (its text kept) or the next step runs on the shown T. A failing step or a 15 s stall
        // closes every window and fails the test after show() returns.
        public static List<string> Drive<T>(Action show, params Action<T>[] steps) where T : Form
        {
            List<string> messages = new List<string>();
            Queue<Action<T>> queue = new Queue<Action<T>>(steps);
            Exception error = null;
            bool busy = false;
            Action abort = () => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).Reverse().ToList()) f.Close(); };
            EventHandler idle = (s, e) =>
            {
                if (error != null) return;
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic) != null);
                if (box != null)
                {
                    messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    box.Close();
                    return;
                }
                T frm = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
                if (frm == null || busy || queue.Count == 0) return;
                busy = true;
                try { queue.Dequeue()(frm); }
                catch (Exception ex) { error = ex; abort(); }
                finally { busy = false; }
            };
            Timer watchdog = new Timer { Interval = 15000 };
            watchdog.Tick += (s, e) => { watchdog.Stop(); error = error ?? new TimeoutException("dialog still open"); abort(); };
            Application.Idle += idle;
            watchdog.Start();
            try { show(); }
            finally { Application.Idle -= idle; watchdog.Dispose(); }
            if (error != null) throw new Exception("UI step failed", error);
            Assert.Empty(queue);
            return messages;
        }
    }
}
