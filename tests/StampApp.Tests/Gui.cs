using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PDFTools.PDFStructure;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StampApp.Tests
{
    /// <summary>
    /// Drives the real windows behind the licence check and answers the dialogs they open, from a
    /// timer on the test's thread, so a handler's ShowDialog returns as if a user had answered.
    /// </summary>
    static class Gui
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Queue<Func<Form, bool>> answers = new Queue<Func<Form, bool>>();
        static System.Windows.Forms.Timer timer;
        public static readonly List<string> Messages = new List<string>();

        public static object Get(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return f.GetValue(o);
                PropertyInfo p = t.GetProperty(name, Any);
                if (p != null) return p.GetValue(o);
            }
            throw new MissingMemberException(o.GetType().Name, name);
        }

        public static T Get<T>(object o, string name)
        {
            return (T)Get(o, name);
        }

        public static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, Any).SetValue(o, value);
        }

        public static object Call(object o, string name, params object[] args)
        {
            MethodInfo m = o.GetType().GetMethod(name, Any, null, args.Select(a => a.GetType()).ToArray(), null);
            try {
                return m.Invoke(o, args);
            } catch (TargetInvocationException e) {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Runs a menu or button handler of the form as a click would.
        /// </summary>
        public static void Click(object form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        /// <summary>
        /// The editor as its Load leaves it after an accepted key. Load is detached; the fields it
        /// sets after the check (the Stamper, the stamp data) are set here, from the stamp file
        /// when one is given, and the form's own methods fill the controls.
        /// </summary>
        public static StampForm Editor(string stampFile = null, Argument arg = null)
        {
            StampForm form = new StampForm(arg);
            form.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, "StampForm_Load");
            form.Load += (s, e) => {
                Set(form, "stampPictSize", Get<PictureBox>(form, "stampPict").Size);
                Set(form, "loading", true);
                Stamper stm = new Stamper();
                stm.SetPictureResolution(form.VIEW_DPI);
                Set(form, "stm", stm);
                StampData data = new StampData();
                Set(form, "stmData", data);
                stampFile = stampFile ?? Get<StampAppSetting>(form, "SF").lastStampSetting;
                if (stampFile != null && File.Exists(stampFile)) {
                    new XmlData(stampFile).StampData(data);
                    data.misc.curr_stm_file = Path.GetFileName(stampFile);
                    data.misc.curr_stm_dir = Path.GetDirectoryName(stampFile);
                } else {
                    Call(form, "DefaultStampData", data);
                    data.misc.curr_stm_dir = Directory.GetCurrentDirectory();
                }
                Call(form, "Recreate_font_list");
                Call(form, "show_all_value", true);
            };
            Render(form, form.Show);
            return form;
        }

        public static StampData Data(StampForm form)
        {
            return Get<StampData>(form, "stmData");
        }

        public static Bitmap Preview(StampForm form)
        {
            return (Bitmap)Get<PictureBox>(form, "stampPict").Image;
        }

        /// <summary>
        /// Runs act and waits until the preview it starts has been drawn.
        /// </summary>
        public static void Render(StampForm form, Action act)
        {
            Image before = Get<PictureBox>(form, "stampPict").Image;
            act();
            Pump(() => Get<PictureBox>(form, "stampPict").Image != before);
            object flag = Get(form, "taskFlag");
            int quiet = 0;
            Pump(() => {
                lock (flag) quiet = (bool)Get(flag, "running") || (bool)Get(flag, "waiting") ? 0 : quiet + 1;
                return quiet > 5;
            });
        }

        /// <summary>
        /// Processes window messages until done says so, 20 s at most.
        /// </summary>
        public static void Pump(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done()) {
                Assert.True(sw.ElapsedMilliseconds < 20000, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // Answers //
        static void Enqueue(Func<Form, bool> answer)
        {
            answers.Enqueue(answer);
            if (timer != null) return;
            timer = new System.Windows.Forms.Timer { Interval = 50 };
            Stopwatch idle = Stopwatch.StartNew();
            timer.Tick += (s, e) => {
                Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToArray();
                if (answers.Count > 0 && open.Length > 0 && answers.Peek()(open.Last())) {
                    answers.Dequeue();
                    idle.Restart();
                } else if (open.Length > 0 && idle.ElapsedMilliseconds > 15000) {
                    // a dialog nobody answers: close it, so the test fails instead of hanging
                    Messages.Add("unanswered: " + open.Last().Text);
                    open.Last().DialogResult = DialogResult.Cancel;
                    idle.Restart();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next dialog, which must be a T.
        /// </summary>
        public static void Answer<T>(Action<T> answer) where T : Form
        {
            Enqueue(f => {
                T t = f as T;
                if (t == null) return false;
                answer(t);
                return true;
            });
        }

        /// <summary>
        /// Answers the next dialog by pressing the button that gives result.
        /// </summary>
        public static void Press<T>(DialogResult result, Action<T> before = null) where T : Form
        {
            Answer<T>(f => {
                before?.Invoke(f);
                Button b = AllControls(f).OfType<Button>().First(x => x.DialogResult == result);
                b.PerformClick();
            });
        }

        /// <summary>
        /// Answers the next open or save file dialog with path.
        /// </summary>
        public static void AnswerFile(string path)
        {
            Enqueue(f => {
                FileDialog dialog = f.GetType().Name == "DialogForm" ? Get(f, "owner") as FileDialog : null;
                if (dialog == null) return false;
                Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Get<Button>(dialog, "openSaveButton").PerformClick();
                return true;
            });
        }

        /// <summary>
        /// Answers the next folder dialog with OK, keeping the folder it opened on.
        /// </summary>
        public static void AnswerFolder()
        {
            Enqueue(f => {
                FolderBrowserDialog dialog = f.GetType().Name == "DialogForm" ? Get(f, "owner") as FolderBrowserDialog : null;
                if (dialog == null) return false;
                Get<Button>(dialog, "okButton").PerformClick();
                return true;
            });
        }

        /// <summary>
        /// Answers the next message box with its first button and keeps its text in Messages.
        /// </summary>
        public static void AnswerMessage()
        {
            Enqueue(f => {
                if (f.GetType().Name != "MessageBoxForm") return false;
                Messages.Add(Get<string>(f, "msgbox_text"));
                Get<Button[]>(f, "buttons")[0].PerformClick();
                return true;
            });
        }

        /// <summary>
        /// Waits until every answer was used.
        /// </summary>
        public static void Answered()
        {
            Pump(() => answers.Count == 0);
        }

        public static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control child in c.Controls) {
                yield return child;
                foreach (Control grand in AllControls(child)) yield return grand;
            }
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "stampapp-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
