// Stand-in for the framework's page building (Welririx.Core.UI): reads an applet's view (.aspx or
// .ascx), builds its server controls, sets the control fields of the code-behind class it inherits
// and raises its Init and Load. Only the markup the views use is read; it is not ASP.NET's parser.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.Core.UI
{
    public static class ViewLoader
    {
        private static readonly Regex s_Directive = new Regex(@"<%@\s*(\w+)(.*?)%>", RegexOptions.Singleline);
        private static readonly Regex s_Tag = new Regex(@"<(/?)(?:(\w+):(\w+)|(form))\b([^>]*?)(/?)>", RegexOptions.IgnoreCase);
        private static readonly Regex s_Attribute = new Regex(@"([\w.:-]+)\s*=\s*""([^""]*)""");

        public static Page Load(string p_sFile)
        {
            string sMarkup = File.ReadAllText(p_sFile);
            Dictionary<string, string> prefixes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Type codeBehind = null;
            bool bUserControl = false;
            foreach (Match directive in s_Directive.Matches(sMarkup))
            {
                Dictionary<string, string> attributes = Attributes(directive.Groups[2].Value);
                string sName = directive.Groups[1].Value;
                if (sName.Equals("Register", StringComparison.OrdinalIgnoreCase))
                    prefixes[attributes["TagPrefix"]] = attributes["Namespace"];
                else if (attributes.ContainsKey("Inherits"))
                {
                    codeBehind = ServerApplication.ServerApplication.FindType(attributes["Inherits"]);
                    bUserControl = sName.Equals("Control", StringComparison.OrdinalIgnoreCase);
                }
            }
            Page page = !bUserControl && codeBehind != null ? (Page)Activator.CreateInstance(codeBehind) : new Page();
            Control root = page;
            if (bUserControl)
            {
                root = (Control)Activator.CreateInstance(codeBehind);
                root.ID = Path.GetFileNameWithoutExtension(p_sFile);
                page.Controls.Add(root);
            }
            Stack<object> parents = new Stack<object>();
            parents.Push(root);
            foreach (Match tag in s_Tag.Matches(sMarkup))
            {
                if (tag.Groups[1].Value == "/")
                {
                    parents.Pop();
                    continue;
                }
                object objControl = tag.Groups[4].Success ? new HtmlForm()
                    : Activator.CreateInstance(ServerApplication.ServerApplication.FindType(prefixes[tag.Groups[2].Value] + "." + tag.Groups[3].Value));
                foreach (KeyValuePair<string, string> attribute in Attributes(tag.Groups[5].Value).Where(a => !a.Key.Equals("runat", StringComparison.OrdinalIgnoreCase)))
                    Page.SetAttribute(objControl, attribute.Key, attribute.Value);
                ((IParserAccessor)parents.Peek()).AddParsedSubObject(objControl);
                if (tag.Groups[6].Value != "/")
                    parents.Push(objControl);
            }
            SetControlFields(root, page.AllControls().ToList());
            Raise(root, "OnInit");
            Raise(root, "OnLoad");
            return page;
        }

        private static Dictionary<string, string> Attributes(string p_sText)
        {
            return s_Attribute.Matches(p_sText).Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Each control field of the code-behind class gets the control of its name.</summary>
        private static void SetControlFields(Control p_Root, List<Control> p_Controls)
        {
            for (Type type = p_Root.GetType(); type.Assembly != typeof(Control).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    Control control = p_Controls.FirstOrDefault(c => c.ID == field.Name);
                    if (control != null && field.FieldType.IsInstanceOfType(control))
                        field.SetValue(p_Root, control);
                }
            }
        }

        private static void Raise(Control p_Root, string p_sEvent)
        {
            typeof(Control).GetMethod(p_sEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p_Root, new object[] { EventArgs.Empty });
        }
    }
}
