// Stand-in for the person at an Office host: typed actions, one a line on standard input, done on the host's UI thread.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Lanverio.Stubs.OfficeHost
{
    /// <summary>
    /// Reads standard input on a worker thread. Each line is "verb argument"; the host's own verbs go
    /// to its handler (which returns false for a verb it does not know), the others act on the
    /// top-most open window, so that they also answer modal dialogs and message boxes:
    ///   click TEXT|NAME|RESULT   click a button by its text, name or DialogResult (waits for it)
    ///   set NAME VALUE           fill a text box, check (true/false) a check box, or pick a date, by name
    ///   type TEXT                fill the focused box (a file dialog's file name: "a" "b" for two)
    ///   check|uncheck NODE       tick a tree node (by path or text)   expand NODE, pick NODE (select)
    ///   rename NODE NEWNAME      edit a tree node's label             wait MS, show (print the window)
    /// Each window that opens is printed once ("== title: message").
    /// </summary>
    internal static class Script
    {
        private static Form main;
        private static Func<string, string, bool> hostCommand;
        private static System.Windows.Forms.Timer timer;
        // Every window ever shown stays referenced: Mono's finalizer of an undisposed dialog that has an
        // owner lays out the owner off the UI thread and fails, so none is finalized and each loses its owner on closing.
        private static readonly System.Collections.Generic.HashSet<Form> seen = new System.Collections.Generic.HashSet<Form>();

        public static void Start(Form mainForm, Func<string, string, bool> host)
        {
            main = mainForm;
            hostCommand = host;
            timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => Watch();
            timer.Start();
            var thread = new Thread(Read) { IsBackground = true };
            thread.Start();
        }

        private static void Watch()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && seen.Add(f)).ToList())
            {
                string message = MessageText(form);
                Console.WriteLine("== " + form.Text + (message == null ? "" : ": " + message));
                form.FormClosed += (sender, closed) => form.Owner = null;
            }
        }

        private static void Read()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                int space = line.IndexOf(' ');
                string verb = space < 0 ? line : line.Substring(0, space);
                string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
                try
                {
                    Run(verb.ToLowerInvariant(), arg);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(line + ": " + e.Message);
                }
            }
        }

        private static void Run(string verb, string arg)
        {
            if (verb == "wait")
            {
                Thread.Sleep(int.Parse(arg));
                return;
            }
            Settle();
            string first = arg.Split(' ')[0];
            string rest = arg.Length > first.Length ? arg.Substring(first.Length + 1) : "";
            Action action;
            switch (verb)
            {
                case "click":
                    var button = WaitFor(() => Find<Button>(c => Label(c.Text) == arg || c.Name == arg
                        || c.DialogResult.ToString() == arg));
                    action = () =>
                    {
                        if (TakeFocus(button))
                            button.PerformClick();
                    };
                    break;
                case "set":
                    var field = WaitFor(() => Find<Control>(c => c.Name == first));
                    action = () =>
                    {
                        if (!TakeFocus(field))
                            return;
                        if (field is CheckBox)
                            ((CheckBox)field).Checked = bool.Parse(rest);
                        else if (field is DateTimePicker)
                        {
                            // A day picked in the drop-down: the value, then CloseUp as Windows raises it.
                            ((DateTimePicker)field).Value = DateTime.Parse(rest);
                            typeof(DateTimePicker).GetMethod("OnCloseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(field, new object[] { EventArgs.Empty });
                        }
                        else
                            field.Text = rest;
                    };
                    break;
                case "type":
                    var focused = WaitFor(() => Top().ActiveControl);
                    action = () => focused.Text = arg;
                    break;
                case "check":
                case "uncheck":
                case "expand":
                case "pick":
                case "rename":
                    string name = verb == "rename" ? first : arg;
                    var node = WaitFor(() => Nodes(Top()).FirstOrDefault(n => n.Name == name || n.Text == name || n.FullPath == name));
                    action = () =>
                    {
                        if (verb == "expand")
                            node.Expand();
                        else if (verb == "pick")
                            node.TreeView.SelectedNode = node;
                        else if (verb == "rename")
                        {
                            node.TreeView.SelectedNode = node;
                            node.BeginEdit();
                            node.TreeView.Controls.OfType<TextBox>().First().Text = rest;
                            node.EndEdit(false);
                        }
                        else
                            node.Checked = verb == "check";
                    };
                    break;
                case "show":
                    action = () => Show(Top());
                    break;
                default:
                    action = () =>
                    {
                        if (!hostCommand(verb, arg))
                            Console.Error.WriteLine("unknown action: " + verb);
                    };
                    break;
            }
            main.BeginInvoke((MethodInvoker)(() => { Watch(); Program.Try(action); }));
            // Returns once the UI thread takes messages again: the action is over, or it waits in a dialog it opened.
            main.Invoke((MethodInvoker)delegate { });
        }

        /// <summary>
        /// Waits until the open windows stay the same for a moment, so that a dialog being closed and
        /// the window that its caller opens next are both over before the next action.
        /// </summary>
        private static void Settle()
        {
            string last = null;
            for (int i = 0; i < 100; i++)
            {
                string now = (string)main.Invoke((Func<string>)(() => string.Join(",", Application.OpenForms.Cast<Form>()
                    .Where(f => f.Visible).Select(f => f.GetHashCode()))));
                if (now == last)
                    return;
                last = now;
                Thread.Sleep(150);
            }
        }

        /// <summary>
        /// Moves the focus to the control, as a mouse click does: the box that had it is validated, and
        /// false means it refused (the focus stays there).
        /// </summary>
        private static bool TakeFocus(Control control)
        {
            if (!control.CanSelect)
                return true;
            control.Focus();
            return ((ContainerControl)control.GetContainerControl()).ActiveControl == control;
        }

        private static T WaitFor<T>(Func<T> find) where T : class
        {
            for (int i = 0; i < 150; i++)
            {
                T found = (T)main.Invoke((Func<T>)(() => { Watch(); return find(); }));
                if (found != null)
                    return found;
                Thread.Sleep(200);
            }
            throw new TimeoutException("not found");
        }

        private static Form Top()
        {
            return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
        }

        private static T Find<T>(Func<T, bool> match) where T : Control
        {
            return Controls(Top()).OfType<T>().FirstOrDefault(c => c.Visible && c.Enabled && match(c));
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c))
                    yield return child;
            }
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(Control parent)
        {
            var stack = new System.Collections.Generic.Stack<TreeNode>(Controls(parent).OfType<TreeView>().SelectMany(t => t.Nodes.Cast<TreeNode>()));
            while (stack.Count > 0)
            {
                TreeNode node = stack.Pop();
                yield return node;
                foreach (TreeNode child in node.Nodes)
                    stack.Push(child);
            }
        }

        private static string Label(string text)
        {
            return text.Replace("&", "");
        }

        /// <summary>The text of a message box (Mono keeps it in a field of its message box form).</summary>
        private static string MessageText(Form form)
        {
            return form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string;
        }

        private static void Show(Form form)
        {
            Console.WriteLine("[" + form.Text + "] " + MessageText(form));
            foreach (Control c in Controls(form).Where(c => c.Visible))
            {
                if (c is Label || c is ButtonBase || c is TextBoxBase || c is ComboBox)
                    Console.WriteLine("  " + c.GetType().Name + " " + c.Name + ": " + c.Text + (c is CheckBox ? " [" + ((CheckBox)c).Checked + "]" : ""));
                if (c is ListView)
                    foreach (ListViewItem item in ((ListView)c).Items)
                        Console.WriteLine("  " + string.Join(" | ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
                if (c is ListBox)
                    foreach (object item in ((ListBox)c).Items)
                        Console.WriteLine("  " + item);
            }
            foreach (TreeNode node in Nodes(form))
                Console.WriteLine("  " + node.FullPath + (node.Checked ? " [x]" : ""));
        }
    }
}
