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
        static readonly Queue<Tuple<Func<Form, bool>, Action<Form>>> answers = new Queue<Tuple<Func<Form, bool>, Action<Form>>>();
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
        /// Runs the program's Main with these arguments, as a start from the command line does.
        /// </summary>
        public static int Main(params string[] args)
        {
            MethodInfo main = typeof(StampForm).Assembly.GetType("StampApp.StampApp").GetMethod("Main", Any);
            return (int)main.Invoke(null, new object[] { args });
        }

        /// <summary>
        /// Runs a menu or button handler of the form as a click would.
        /// </summary>
        public static void Click(object form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        /// <summary>
        /// Clicks a check box as the mouse does (Mono raises CheckStateChanged only then).
        /// </summary>
        public static void Toggle(CheckBox box)
        {
            typeof(Control).GetMethod("OnClick", Any).Invoke(box, new object[] { EventArgs.Empty });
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
            Settle(form);
        }

        /// <summary>
        /// Types into a box of the editor, or picks an item of a list, and waits for the preview.
        /// </summary>
        public static void Type(StampForm form, string box, string text)
        {
            Render(form, () => Get<TextBox>(form, box).Text = text);
        }

        public static void Pick(StampForm form, string list, int index)
        {
            object c = Get(form, list);
            Render(form, () => c.GetType().GetProperty("SelectedIndex").SetValue(c, index));
        }

        /// <summary>
        /// Waits until no preview is being drawn.
        /// </summary>
        public static void Settle(StampForm form)
        {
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
        /// <summary>
        /// Queues an answer: act runs on the next open dialog that match accepts, once it shows.
        /// </summary>
        static void Enqueue(Func<Form, bool> match, Action<Form> act)
        {
            answers.Enqueue(Tuple.Create(match, act));
            if (timer != null) return;
            timer = new System.Windows.Forms.Timer { Interval = 50 };
            Stopwatch idle = Stopwatch.StartNew();
            timer.Tick += (s, e) => {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (top == null) {
                    idle.Restart();
                } else if (answers.Count > 0 && answers.Peek().Item1(top)) {
                    // after this tick, so that the timer answers the dialogs the answer opens
                    idle.Restart();
                    Action<Form> answer = answers.Dequeue().Item2;
                    top.BeginInvoke((Action)(() => answer(top)));
                } else if (idle.ElapsedMilliseconds > 15000) {
                    // a dialog nobody answers: close it, so the test fails instead of hanging
                    Messages.Add("unanswered: " + top.Text);
                    top.DialogResult = DialogResult.Cancel;
                    idle.Restart();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next dialog, which must be a T, once ready says so.
        /// </summary>
        public static void Answer<T>(Action<T> answer, Func<T, bool> ready = null) where T : Form
        {
            Enqueue(f => f is T && (ready == null || ready((T)f)), f => answer((T)f));
        }

        /// <summary>
        /// Answers the next T by pressing its button that gives result, after before.
        /// </summary>
        public static void Press<T>(DialogResult result, Action<T> before = null) where T : Form
        {
            Answer<T>(f => {
                before?.Invoke(f);
                AllControls(f).OfType<Button>().First(b => b.DialogResult == result).PerformClick();
            });
        }

        static CommonDialog Owner(Form f)
        {
            return f.GetType().Name == "DialogForm" ? Get(f, "owner") as CommonDialog : null;
        }

        /// <summary>
        /// Answers the next open or save file dialog with path.
        /// </summary>
        public static void AnswerFile(string path)
        {
            Enqueue(f => Owner(f) is FileDialog, f => {
                Get<ComboBox>(Owner(f), "fileNameComboBox").Text = path;
                // as a user takes a moment: Mono's dialog hangs when closed while it still makes
                // the thumbnails of the folder's pictures
                for (int i = 0; i < 50; i++) {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Get<Button>(Owner(f), "openSaveButton").PerformClick();
            });
        }

        /// <summary>
        /// Answers the next folder dialog with OK, keeping the folder it opened on.
        /// </summary>
        public static void AnswerFolder()
        {
            Enqueue(f => Owner(f) is FolderBrowserDialog, f => Get<Button>(Owner(f), "okButton").PerformClick());
        }

        /// <summary>
        /// Answers the next message box with its first button and keeps its text in Messages.
        /// </summary>
        public static void AnswerMessage()
        {
            Enqueue(f => f.GetType().Name == "MessageBoxForm", f => {
                Messages.Add(Get<string>(f, "msgbox_text"));
                Get<Button[]>(f, "buttons")[0].PerformClick();
            });
        }

        /// <summary>
        /// Waits until every answer was used.
        /// </summary>
        public static void Answered()
        {
            Pump(() => answers.Count == 0);
        }

        /// <summary>
        /// Forgets the answers and messages of an earlier test.
        /// </summary>
        public static void Reset()
        {
            answers.Clear();
            Messages.Clear();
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

        // Files //
        /// <summary>
        /// A PDF of blank 400 x 500 pages.
        /// </summary>
        public static string Pdf(string dir, int pages, string name = "in.pdf")
        {
            string path = Path.Combine(dir, name);
            using (PdfSharp.Pdf.PdfDocument pdf = new PdfSharp.Pdf.PdfDocument()) {
                for (int i = 0; i < pages; i++) {
                    PdfSharp.Pdf.PdfPage page = pdf.AddPage();
                    page.Width = PdfSharp.Drawing.XUnit.FromPoint(400);
                    page.Height = PdfSharp.Drawing.XUnit.FromPoint(500);
                }
                pdf.Save(path);
            }
            return path;
        }

        /// <summary>
        /// A settings file whose stamp shows one vertical text, "承認" in 60 pt, at pos, on page.
        /// </summary>
        public static string Settings(string dir, float x = 0, float y = 0, string page = "")
        {
            StampData s = new StampData { page = page };
            s.stampPos = new[] { x, y };
            s.text[0].setValue(true, WriteMode.VERTICAL, "承認", null, "IPAGothic", 60, new[] { 1f, 1 }, 1, new[] { 10f, 10, 10, 10 });
            for (int i = 1; i < s.text.Length; i++) s.text[i].visible_flg = false;
            string path = Path.Combine(dir, "settings.xml");
            File.WriteAllText(path, s.CreateXml(false), new System.Text.UnicodeEncoding());
            return path;
        }

        // Pictures //
        /// <summary>
        /// The default common colour, CMYK 0.188 0.886 0.824 0.051, as the pictures show it.
        /// </summary>
        public static bool StampRed(System.Drawing.Color c)
        {
            return c.A > 128 && c.R > 150 && c.G < 110 && c.B < 110;
        }

        /// <summary>
        /// The box around the pixels of the picture that are like that; empty when none is.
        /// </summary>
        public static Rectangle Ink(Image image, Func<System.Drawing.Color, bool> like)
        {
            using (Bitmap b = new Bitmap(image)) {
                int left = b.Width, top = b.Height, right = -1, bottom = -1;
                for (int y = 0; y < b.Height; y++) {
                    for (int x = 0; x < b.Width; x++) {
                        if (!like(b.GetPixel(x, y))) continue;
                        left = Math.Min(left, x);
                        right = Math.Max(right, x);
                        top = Math.Min(top, y);
                        bottom = Math.Max(bottom, y);
                    }
                }
                return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
            }
        }

        /// <summary>
        /// The rectangles differ by 2 pixels at most on each side.
        /// </summary>
        public static void Near(Rectangle expected, Rectangle actual)
        {
            Assert.True(Math.Abs(expected.Left - actual.Left) <= 2 && Math.Abs(expected.Top - actual.Top) <= 2 &&
                        Math.Abs(expected.Right - actual.Right) <= 2 && Math.Abs(expected.Bottom - actual.Bottom) <= 2,
                        "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// How many pixels of the picture (in area, when given) are like that.
        /// </summary>
        public static int Count(Image image, Func<System.Drawing.Color, bool> like, Rectangle? area = null)
        {
            using (Bitmap b = new Bitmap(image)) {
                Rectangle r = area ?? new Rectangle(0, 0, b.Width, b.Height);
                r.Intersect(new Rectangle(0, 0, b.Width, b.Height));
                int n = 0;
                for (int y = r.Top; y < r.Bottom; y++) {
                    for (int x = r.Left; x < r.Right; x++) {
                        if (like(b.GetPixel(x, y))) n++;
                    }
                }
                return n;
            }
        }

        /// <summary>
        /// A page of a PDF file as pixels, 1 pixel a point, on white paper.
        /// </summary>
        public static Bitmap RenderPdf(string file, int page)
        {
            using (var reader = Docnet.Core.DocLib.Instance.GetDocReader(File.ReadAllBytes(file), new Docnet.Core.Models.PageDimensions(1.0)))
            using (var pageReader = reader.GetPageReader(page - 1)) {
                int w = pageReader.GetPageWidth(), h = pageReader.GetPageHeight();
                byte[] bgra = pageReader.GetImage();
                Bitmap b = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                for (int y = 0; y < h; y++) {
                    for (int x = 0; x < w; x++) {
                        int i = (y * w + x) * 4, a = bgra[i + 3];
                        Func<int, int> paper = v => (v * a + 255 * (255 - a)) / 255;
                        b.SetPixel(x, y, System.Drawing.Color.FromArgb(paper(bgra[i + 2]), paper(bgra[i + 1]), paper(bgra[i])));
                    }
                }
                return b;
            }
        }
    }

    /// <summary>
    /// Each test starts with no answers or messages left from another.
    /// </summary>
    public abstract class GuiTest
    {
        protected GuiTest()
        {
            Gui.Reset();
        }
    }
}
