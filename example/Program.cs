// The host program: plays the application server's user. It reads commands from standard input,
// one a line, drives the applets through the stand-in server and prints what a browser would show.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using WebControls = System.Web.UI.WebControls;

namespace Welririx.Host
{
    /// <summary>
    /// Each stdin line is a command that drives one shared server. After each command, whatever the
    /// server sent to the client is printed.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Holds the current applet and the queue of sent client commands. Every command acts on
        /// it, and PrintSent drains its queue.
        /// </summary>
        private static readonly AppletServer s_Server = new AppletServer();

        public static void Main()
        {
            DataTable dtTables;
            // The count of tables comes from SQLite's catalogue. The select's result is printed in
            // parentheses only when it is not a success.
            Result resDatabase = User.Default.GetProvider().Select("SELECT name FROM sqlite_master WHERE type = 'table'", out dtTables);
            Console.WriteLine("Correspondence host, database " + User.Default.GetProvider().DatabaseFile + " with " + dtTables.Rows.Count + " tables"
                + (resDatabase.IsSuccess ? "" : " (" + resDatabase + ")") + ".");
            Console.WriteLine("Commands: open, set, select, delete, click, prop, answer, show, quit.");
            string sLine;
            // The loop ends at end of input or at a quit command.
            while ((sLine = Console.ReadLine()) != null)
            {
                // A double-quoted run becomes one word without its quotes, and otherwise each run
                // of non-blank characters is a word. For example, set Descript "two words" gives
                // three words: set, Descript and two words.
                List<string> words = Regex.Matches(sLine, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                    .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
                // Blank lines and lines whose first word starts with # are skipped without being
                // echoed.
                if (words.Count == 0 || words[0].StartsWith("#"))
                    continue;
                if (words[0] == "quit")
                    break;
                Console.WriteLine("> " + sLine.Trim());
                // An exception from any command prints only its message, and the loop goes on with
                // the next line.
                try
                {
                    Run(words[0], words.Skip(1).ToList());
                }
                catch (Exception e)
                {
                    Console.WriteLine("  error: " + e.Message);
                }
                // This drains commands left when Run threw, or returned early for show or an
                // unknown command. After a normal run Run has already emptied the queue, so
                // nothing prints here.
                PrintSent();
            }
        }

        /// <summary>
        /// Only click and prop fill objReturned and outValues. Every other command prints just the
        /// sent commands and its result.
        /// </summary>
        private static void Run(string p_sCommand, List<string> p_Args)
        {
            object objReturned = null;
            object[] outValues = new object[0];
            Result res;
            switch (p_sCommand)
            {
                case "open":
                    // The first argument names what to open, and the remaining words are passed as
                    // string arguments.
                    res = s_Server.Open(p_Args[0], p_Args.Skip(1).Cast<object>().ToArray());
                    break;
                case "set":
                    res = s_Server.Set(p_Args[0], p_Args.Skip(1).ToArray());
                    break;
                case "select":
                case "delete":
                    // Select and delete make the same call, and the flag is true only for delete.
                    res = s_Server.SelectRows(p_Args[0], p_sCommand == "delete", p_Args.Skip(1).ToList());
                    break;
                case "click":
                    // A trailing "from X" names the source. With the arguments Save a b from Grid1
                    // (5 words), the source is Grid1 and Take(5 - 1 - 2) keeps a and b. Two words,
                    // as in Save from, have no source.
                    string sSource = p_Args.Count > 2 && p_Args[p_Args.Count - 2] == "from" ? p_Args[p_Args.Count - 1] : "";
                    List<string> args = p_Args.Skip(1).Take(p_Args.Count - 1 - (sSource.Length > 0 ? 2 : 0)).ToList();
                    res = s_Server.Click(p_Args[0], sSource, args.Cast<object>().ToArray(), out objReturned, out outValues);
                    break;
                case "prop":
                    // The property name is optional and is passed as null when absent.
                    res = s_Server.Property(p_Args[0], p_Args.Count > 1 ? p_Args[1] : null, out objReturned);
                    break;
                case "answer":
                    // With "row", each following word is split at its first '=' into a cell pair,
                    // so Note=a=b gives the key Note and the value a=b. A word with no '=' makes
                    // c[1] throw, which Main prints as an error. Without "row", the words go in as
                    // plain answers.
                    res = s_Server.Answer(p_Args.Count > 0 && p_Args[0] == "row" ? new object[] { GridState.OfSelectedRow(p_Args.Skip(1)
                        .Select(c => c.Split(new[] { '=' }, 2)).Select(c => new KeyValuePair<string, string>(c[0], c[1])).ToList()) } : p_Args.Cast<object>().ToArray());
                    break;
                case "show":
                    Show();
                    // Show produces no Result, so it returns before the result line.
                    return;
                default:
                    Console.WriteLine("  unknown command " + p_sCommand);
                    return;
            }
            // Sent commands print before the returned and out values of this call.
            PrintSent();
            // A returned value that is itself a Result is not printed separately.
            if (objReturned != null && !(objReturned is Result))
                Console.WriteLine("  returned " + Describe(objReturned));
            foreach (object objOut in outValues)
                Console.WriteLine("  out " + Describe(objOut));
            Console.WriteLine("  result: " + res);
        }

        /// <summary>
        /// Prints each queued command and clears the queue afterwards, so every command prints
        /// once. A download is written into the folder named by the Downloads app setting, or
        /// "downloads" when that setting is absent.
        /// </summary>
        private static void PrintSent()
        {
            foreach (ClientCommand command in s_Server.Sent)
            {
                Console.WriteLine("  sent: " + command);
                CmdDownloadAttachment download = command as CmdDownloadAttachment;
                if (download != null)
                {
                    string sFolder = ConfigurationManager.AppSettings["Downloads"] ?? "downloads";
                    Directory.CreateDirectory(sFolder);
                    // The command's file name is used as given, and WriteAllBytes replaces any
                    // file already at that path.
                    File.WriteAllBytes(Path.Combine(sFolder, download.FileName), download.Data);
                    Console.WriteLine("        written to " + Path.Combine(sFolder, download.FileName));
                }
            }
            s_Server.Sent.Clear();
        }

        /// <summary>
        /// Lists the current page's controls that have an ID, but only those with a posted value,
        /// buttons and labels. Each control prints its value and its hidden, required, disabled and
        /// popup flags.
        /// </summary>
        private static void Show()
        {
            VisualApplet applet = s_Server.Current;
            if (applet == null)
            {
                Console.WriteLine("  no page is open");
                return;
            }
            Console.WriteLine("  page of " + applet.VContext.Moniker.MonikerName);
            foreach (System.Web.UI.Control control in applet.Page.AllControls().Where(c => c.ID != null))
            {
                object objValue;
                bool bPosts = Page.TryGetValue(control, out objValue);
                if (!bPosts && !(control is WebControls.Button) && !(control is WebControls.Label))
                    continue;
                WebControls.WebControl web = control as WebControls.WebControl;
                List<string> flags = new List<string>();
                if (!control.Visible)
                    flags.Add("hidden");
                // The Required attribute counts when Converter reads it as true, and a missing
                // attribute is passed on as null.
                if (web != null && Converter.StringToBoolean(web.Attributes["Required"]))
                    flags.Add("required");
                if (web != null && !web.Enabled)
                    flags.Add("disabled");
                if (control is EditBox && ((EditBox)control).HasPopupButton)
                    flags.Add("popup");
                // A search range prints its text boxes joined by " to ". Any other posted value
                // prints through Describe unless it is a grid state, and a label shows its text.
                // Grids print an empty value here because ShowGrid lists their rows below.
                string sValue = objValue is SearchRange ? string.Join(" to ", ((SearchRange)objValue).Items.Select(i => Describe(((WebControls.TextBox)i).Text)))
                    : bPosts && !(objValue is GridState) ? Describe(objValue)
                    : control is WebControls.Label ? Describe(((WebControls.Label)control).Text) : "";
                // The flags appear in brackets only when at least one applies.
                Console.WriteLine("  " + control.ID + " (" + control.GetType().Name + ") " + sValue + (flags.Count > 0 ? " [" + string.Join(", ", flags) + "]" : ""));
                if (control is DropDownBox)
                    Console.WriteLine("      items: " + string.Join(", ", ((DropDownBox)control).Items.Select(i => i.Value + "=" + i.Text)));
                if (control is Grid)
                    ShowGrid((Grid)control);
            }
        }

        /// <summary>
        /// Prints the row count, key field and column headers, then one line per row with its key
        /// followed by the values of the columns. Selected rows start with "* ".
        /// </summary>
        private static void ShowGrid(Grid p_Grid)
        {
            List<GridColumn> columns = p_Grid.Columns.ToList();
            List<DataRow> rows = p_Grid.State.Rows.ToList();
            Console.WriteLine("      " + rows.Count + " rows, key " + p_Grid.KeyField + ": " + string.Join(" | ", columns.Select(c => c.HeaderText)));
            foreach (DataRow row in rows)
            {
                // A row counts as selected when a selected row's key cell matches this row's key
                // value.
                bool bSelected = p_Grid.State.SelectedRows.Any(r => r.Cells[p_Grid.KeyField].Value == row[p_Grid.KeyField]);
                Console.WriteLine("    " + (bSelected ? "* " : "  ") + Converter.CastToString(row[p_Grid.KeyField]) + ": "
                    + string.Join(" | ", columns.Select(c => Converter.CastToString(row[c.DataField]))));
            }
        }

        /// <summary>A value as printed: objects other than plain values show their public properties.</summary>
        private static string Describe(object p_Value)
        {
            if (p_Value == null || p_Value is string || p_Value is object[] || p_Value.GetType().IsPrimitive || p_Value is Enum)
                return ClientCommand.Describe(p_Value);
            // Each property value goes through Describe again, so nested objects print as nested
            // braces.
            return p_Value.GetType().Name + " { " + string.Join(", ", p_Value.GetType().GetProperties().Select(p => p.Name + " = " + Describe(p.GetValue(p_Value)))) + " }";
        }
    }
}
