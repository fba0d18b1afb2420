/*
 * Opens MainWindow, reaches its members by reflection up the type chain, pumps messages while jobs
 * run, and answers modal dialogs from a timer that ticks every 50 ms. The timer only ticks while
 * messages are pumped, either by DoEvents in Click and WaitFor or inside a dialog's own modal
 * loop, so dialogs shown by the window are closed from there. Dispose stops the timer before it
 * disposes the window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace PSTConverterWizard.Tests
{
    /// <summary>
    /// Drives the program's main window as a user would: opens it, reaches its controls and
    /// members by name, pumps its messages while a job runs, and answers the message boxes that
    /// the job shows with the answer the test sets.
    /// </summary>
    sealed class Ui : IDisposable
    {
        /// <summary>
        /// Covers public and non-public, instance and static members, so designer fields and
        /// private state are found.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// A Windows Forms timer ticks on the thread that pumps messages, including a modal
        /// dialog's own loop.
        /// </summary>
        readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };

        public MainWindow Window { get; }
        public DialogResult Answer { get; set; } = DialogResult.OK;
        public int DialogCount { get; private set; }

        public Ui()
        {
            Window = new MainWindow();
            Window.Show();
            Application.DoEvents();
            answerer.Tick += (s, e) => AnswerDialogs();
            answerer.Start();
        }

        /// <summary>
        /// Walks from MainWindow up through its base types, since a plain GetField does not return
        /// private members of a base type; a field wins over a property of the same name. A member
        /// of another type throws InvalidCastException at the cast.
        /// </summary>
        public T Get<T>(string name)
        {
            for (Type type = typeof(MainWindow); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Members);
                if (field != null)
                    return (T)field.GetValue(Window);
                PropertyInfo property = type.GetProperty(name, Members);
                if (property != null)
                    return (T)property.GetValue(Window);
            }
            throw new MissingMemberException(nameof(MainWindow), name);
        }

        /// <summary>
        /// Only MainWindow's own members are searched; if neither a field nor a property matches,
        /// GetProperty returns null and the call throws NullReferenceException.
        /// </summary>
        public void Set(string name, object value)
        {
            FieldInfo field = typeof(MainWindow).GetField(name, Members);
            if (field != null)
                field.SetValue(Window, value);
            else
                typeof(MainWindow).GetProperty(name, Members).SetValue(Window, value);
        }

        /// <summary>
        /// The first method with the given name and argument count is called; argument types are
        /// not compared, so among overloads of equal count the one GetMethods lists first wins.
        /// </summary>
        public object Call(string name, params object[] arguments)
        {
            foreach (MethodInfo method in typeof(MainWindow).GetMethods(Members))
                if (method.Name == name && method.GetParameters().Length == arguments.Length)
                    return method.Invoke(Window, arguments);
            throw new MissingMethodException(nameof(MainWindow), name);
        }

        public void Click(string button)
        {
            Get<Button>(button).PerformClick();
            // DoEvents lets the handlers that the click posted run before the caller goes on.
            Application.DoEvents();
        }

        /// <summary>Pumps messages and answers message boxes until done() holds.</summary>
        public void WaitFor(Func<bool> done, int seconds = 60)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                // The default limit is 60 seconds, checked before each pump.
                if (watch.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException("the job did not end");
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // One last pump handles messages posted just as the job ended.
            Application.DoEvents();
        }

        /// <summary>Waits until the conversion thread has ended.</summary>
        public void WaitForConversion()
        {
            WaitFor(() => Get<Thread>("threadConversion") == null);
        }

        void AnswerDialogs()
        {
            List<Form> forms = new List<Form>();
            try
            {
                // Enumerating OpenForms throws InvalidOperationException if a form opens or closes
                // meanwhile; that tick is skipped and the next one tries again.
                foreach (Form form in Application.OpenForms)
                    forms.Add(form);
            }
            catch (InvalidOperationException)
            {
                return;
            }
            foreach (Form form in forms)
            {
                // The main window and modeless forms are skipped, and the Tag marks a dialog so it
                // is counted and answered only once.
                if (form == Window || !form.Modal || form.Tag as string == "answered")
                    continue;
                form.Tag = "answered";
                DialogCount++;
                // Answer is copied now, so a later change by the test cannot alter this dialog's
                // reply; BeginInvoke posts the reply, and setting DialogResult on a modal form
                // closes it from its own loop.
                DialogResult answer = Answer;
                form.BeginInvoke(new MethodInvoker(() => form.DialogResult = answer));
            }
        }

        public void Dispose()
        {
            // The timer is disposed first so no tick runs against a disposed window; the final
            // DoEvents drains the messages left by closing.
            answerer.Dispose();
            Window.Dispose();
            Application.DoEvents();
        }
    }
}
