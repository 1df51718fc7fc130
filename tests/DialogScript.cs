using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DORVERIO.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DORVERIO.Internal.Tests
{
    /// <summary>
    /// Runs an action on the tests' one WinForms thread and plays the user's part in the modal
    /// dialogs it opens: each step waits for the topmost form whose title contains its text, then
    /// acts on it. A step never acts on the form the step before it acted on.
    /// </summary>
    internal sealed class DialogScript
    {
        private static Control uiThread;
        private readonly List<KeyValuePair<string, Action<Form>>> steps = new List<KeyValuePair<string, Action<Form>>>();

        public DialogScript On(string title, Action<Form> step)
        {
            steps.Add(new KeyValuePair<string, Action<Form>>(title, step));
            return this;
        }

        /// <summary>
        /// Runs the action and returns what the host wrote to stdout meanwhile. Rethrows the first
        /// exception of the action or of a step; fails when a step's dialog never showed.
        /// </summary>
        public string Run(Action action)
        {
            Exception failure = null;
            int next = 0;
            StringWriter output = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                UiThread().Invoke((MethodInvoker)delegate
                {
                    using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
                    {
                        Form lastForm = null;
                        DateTime deadline = DateTime.Now.AddSeconds(30);
                        timer.Tick += delegate
                        {
                            Form top = TopForm();
                            if (top != null && DateTime.Now > deadline)
                            {
                                failure = failure ?? new TimeoutException("No dialog titled \"" + (next < steps.Count ? steps[next].Key : "") + "\" while \"" + top.Text + "\" was open.");
                                top.Close();
                            }
                            else if (top != null && top != lastForm && next < steps.Count && top.Text.Contains(steps[next].Key))
                            {
                                Action<Form> step = steps[next++].Value;
                                lastForm = top;
                                deadline = DateTime.Now.AddSeconds(30);
                                top.BeginInvoke((MethodInvoker)delegate
                                {
                                    try { step(top); }
                                    catch (Exception e) { failure = failure ?? e; top.Close(); }
                                });
                            }
                        };
                        timer.Start();
                        try { action(); }
                        catch (Exception e) { failure = failure ?? e; }
                    }
                });
            }
            finally
            {
                Console.SetOut(stdout);
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            Assert.True(next == steps.Count, "The dialog \"" + (next < steps.Count ? steps[next].Key : "") + "\" never showed.");
            return output.ToString();
        }

        /// <summary>
        /// The example host's window, made on the tests' WinForms thread: Mono marshals every
        /// WinForms synchronization context through the thread that first made a control.
        /// </summary>
        public static JobQuoteForm Window(params string[] args)
        {
            JobQuoteForm window = null;
            UiThread().Invoke((MethodInvoker)delegate { window = Program.CreateWindow(args); });
            return window;
        }

        private static Form TopForm()
        {
            for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
            {
                if (Application.OpenForms[i].Visible)
                    return Application.OpenForms[i];
            }
            return null;
        }

        private static Control UiThread()
        {
            if (uiThread == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread thread = new Thread(delegate ()
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    Control control = new Control();
                    control.CreateControl();
                    uiThread = control;
                    ready.Set();
                    Application.Run();
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
            }
            return uiThread;
        }

        // What a user does in a dialog.

        public static T Find<T>(Control parent, Predicate<T> match = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T;
                if (found != null && (match == null || match(found)))
                    return found;
                found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static void Press(Form form, string buttonText)
        {
            Find<Button>(form, button => button.Text.Replace("&", "") == buttonText).PerformClick();
        }

        /// <summary>
        /// The file name box of Mono's open and save file dialogs.
        /// </summary>
        public static ComboBox FileNameBox(Form fileDialog)
        {
            return Find<ComboBox>(fileDialog, box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown);
        }

        /// <summary>
        /// Types the path into an open or save file dialog and confirms it.
        /// </summary>
        public static void ChooseFile(Form fileDialog, string path)
        {
            FileNameBox(fileDialog).Text = path;
            Find<Button>(fileDialog, button => button.Text == "Open" || button.Text == "Save").PerformClick();
        }

        public static ToolStripItem Item(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Text.Replace("&", "") == text)
                    return item;
                ToolStripDropDownItem dropDownItem = item as ToolStripDropDownItem;
                ToolStripItem found = dropDownItem == null ? null : Item(dropDownItem.DropDownItems, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Clicks a command of the example host's DORVERIO menu, as the user would.
        /// </summary>
        public static Action Click(JobQuoteForm window, string command)
        {
            return delegate { Item(window.DorverioMenu.DropDownItems, command).PerformClick(); };
        }

        public static int Saves(string output)
        {
            return output.Split(new[] { " saved (locked: " }, StringSplitOptions.None).Length - 1;
        }
    }
}
