// Stand-in for the framework's applets (Welririx.UI.Web) and for the application server that
// creates them, posts the browser's control values and raises their handlers. It is a plain
// stand-in for the host, not a rebuild of it: one user, one browser, everything in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Control = System.Web.UI.Control;
using Welririx.Core;
using Welririx.Core.Attachments;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Strings = Welririx.Core.ServerApplication.Strings;

namespace Welririx.UI.Web.Events
{
    public delegate Result EventDelegate(params object[] p_Values);
}

namespace Welririx.Core.BatchProcessing
{
    /// <summary>What the batch task manager calls on a task's settings panel.</summary>
    public interface ICalendarBasedTaskApplet
    {
        string TaskConfig { get; set; }
        string TaskConfigPageName { get; }
        Result InitViewEx(object p_Key, string p_Id, string p_sConfig);
        Result GetCondition(int p_iScheduleKey, out object p_Condition);
        Result OnValidate();
    }
}

namespace Welririx.UI.Web
{
    /// <summary>The request an applet handles: the posted control values, keyed by decorated
    /// name, and the control that raised the event.</summary>
    public class ViewContext
    {
        public string SourceID { get; set; } = "";
        public OrderedDictionary ControlValues { get; } = new OrderedDictionary();
        public string InstanceId { get; internal set; }
        public Moniker Moniker { get; internal set; }
    }

    public abstract class VisualApplet
    {
        private readonly Hashtable m_State = new Hashtable();
        internal AppletServer Server;
        internal VisualApplet Opener;
        internal EventDelegate Callback;
        internal string OpenerSourceId;
        internal string ViewUrl;
        internal bool IsClosed;
        internal object[] ClosedValues;

        protected abstract string PageUrl { get; }

        /// <summary>The folder of the views; the server maps "~" to the Views setting.</summary>
        protected string PagePath
        {
            get { return "~"; }
        }

        public ViewContext VContext { get; } = new ViewContext();
        public ComponentList CompList { get; } = new ComponentList();
        /// <summary>The applet's page: an empty one until its view is loaded.</summary>
        public Page Page { get; internal set; } = new Page();

        protected User CurrentUser
        {
            get { return User.Default; }
        }

        /// <summary>The application server, as applets name it.</summary>
        protected class ServerApplication : Core.ServerApplication.ServerApplication { }

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>Called when the view closes; the posted values go with it.</summary>
        protected virtual void CleanUpStateSettings()
        {
            VContext.ControlValues.Clear();
        }

        public virtual Result InitView()
        {
            return SetViewPage(PageUrl);
        }

        public virtual Result OnValidate()
        {
            return Result.Success;
        }

        internal Result RunSetDefaultValues()
        {
            return SetDefaultValues();
        }

        internal Result RunInitialLoad()
        {
            return InitialLoad();
        }

        internal void RunCleanUp()
        {
            CleanUpStateSettings();
        }

        protected object NewComponent(string p_sMoniker)
        {
            return NewComponent(p_sMoniker, CurrentUser);
        }

        protected object NewComponent(string p_sMoniker, User p_User)
        {
            return Core.ServerApplication.ServerApplication.NewComponent(p_sMoniker, p_User);
        }

        protected void SaveStateValue(string p_sKey, object p_Value)
        {
            m_State[p_sKey] = p_Value;
        }

        protected object GetStateValue(string p_sKey)
        {
            return m_State[p_sKey];
        }

        protected void ClearStateValue(string p_sKey)
        {
            m_State.Remove(p_sKey);
        }

        protected Result SetViewPage(string p_sUrl)
        {
            ViewUrl = p_sUrl;
            return Result.Success;
        }

        protected Result OpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle)
        {
            ViewUrl = p_sUrl;
            return Page.AddCommand(new CmdOpenModalWindow(p_sUrl, p_iWidth, p_iHeight, p_sTitle));
        }

        protected Result SetViewTabTitle(string p_sTitle)
        {
            return Page.AddCommand(new CmdSetTabTitle(p_sTitle));
        }

        /// <summary>The view closes once the handler returns; the values go to the opener's callback.</summary>
        protected Result CloseModalView(params object[] p_Values)
        {
            IsClosed = true;
            ClosedValues = p_Values;
            return Page.AddCommand(new CmdCloseModalView(p_Values));
        }

        protected Result CallChildApplet(string p_sMoniker, EventDelegate p_Callback, params object[] p_Args)
        {
            return Server.Start(this, p_sMoniker, p_Callback, p_Args);
        }

        protected Result OpenApplet(string p_sMoniker, params object[] p_Args)
        {
            return Server.Start(this, p_sMoniker, null, p_Args);
        }

        protected Result OpenMessageBox(string p_sMessage, CmdShowMessageBox.MessageBoxType p_Type = CmdShowMessageBox.MessageBoxType.OK,
            string p_sTitle = "", string p_sDetails = "")
        {
            Server.Wait(this, null);
            string sMessage = string.IsNullOrEmpty(p_sDetails) ? p_sMessage : p_sMessage + " " + p_sDetails;
            return Page.AddCommand(new CmdShowMessageBox(sMessage, p_Type, CmdShowMessageBox.MessageBoxButton.OK, p_sTitle));
        }

        protected Result OpenMessageBox(string p_sMessage, EventDelegate p_Callback, CmdShowMessageBox.MessageBoxButton p_Buttons)
        {
            Server.Wait(this, p_Callback);
            return Page.AddCommand(new CmdShowMessageBox(p_sMessage, CmdShowMessageBox.MessageBoxType.OK, p_Buttons, ""));
        }

        protected string LoadLocalString(string p_sId, params object[] p_Args)
        {
            string sText = NullDefault.StringDefault;
            Strings.LoadLocalString(ref sText, this, p_sId);
            return p_Args.Length > 0 ? string.Format(sText, p_Args) : sText;
        }

        protected object FindControl(string p_sId)
        {
            return Page.FindById(p_sId);
        }

        protected string GetDecoratedName(string p_sId)
        {
            Control control = Page.FindById(p_sId);
            return control == null ? p_sId : control.UniqueID;
        }

        /// <summary>The value the page's control holds now, else the posted value.</summary>
        protected object GetControlValue(string p_sName)
        {
            object objValue;
            Control control = Page.FindById(p_sName);
            return control != null && Page.TryGetValue(control, out objValue) ? objValue : VContext.ControlValues[p_sName];
        }

        protected object GetControlValueContaining(string p_sPart)
        {
            string sName = Matching(Page.AllControls().Where(c => c.ID != null && Page.TryGetValue(c, out _)).Select(c => c.UniqueID), p_sPart);
            if (sName != null)
                return GetControlValue(sName);
            string sKey = Matching(VContext.ControlValues.Keys.Cast<string>(), p_sPart);
            return sKey == null ? null : VContext.ControlValues[sKey];
        }

        /// <summary>Sets the control, its posted value and the component property it is bound to.</summary>
        protected Result SetControlValue(string p_sName, object p_Value)
        {
            Control control = Page.FindById(p_sName);
            if (control == null)
                return new Result(this, 0, ResultSeverity.Error, "The page has no control " + p_sName + ".");
            Result res = Page.AddCommand(new CmdSetControlValue(control.UniqueID, p_Value));
            object objValue;
            if (Page.TryGetValue(control, out objValue))
            {
                if (VContext.ControlValues.Contains(control.UniqueID))
                    VContext.ControlValues[control.UniqueID] = objValue;
                WriteBinding(control, objValue);
            }
            return res;
        }

        protected Result SetControlValueContaining(string p_sPart, object p_Value)
        {
            string sName = Matching(Page.AllControls().Where(c => c.ID != null).Select(c => c.UniqueID), p_sPart);
            return sName == null ? new Result(this, 0, ResultSeverity.Error, "The page has no control like " + p_sPart + ".")
                : SetControlValue(sName, p_Value);
        }

        protected Result SetControlAttribute(string p_sId, string p_sAttribute, object p_Value)
        {
            return Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(p_sId), p_sAttribute, p_Value));
        }

        /// <summary>False, with a message on the control, while a required visible control is empty.</summary>
        protected bool ValidatePageControls()
        {
            bool bValid = true;
            foreach (System.Web.UI.WebControls.WebControl control in Page.AllControls().OfType<System.Web.UI.WebControls.WebControl>())
            {
                object objValue;
                if (control.Visible && Converter.StringToBoolean(control.Attributes["Required"])
                    && Page.TryGetValue(control, out objValue) && Converter.CastToString(objValue).Trim().Length == 0)
                {
                    Page.AddCommand(new CmdSetValidationMsg(control.UniqueID, "A value is required."));
                    bValid = false;
                }
            }
            return bValid;
        }

        /// <summary>The name that is the part, else one that ends with "$" and the part, else the
        /// first that holds it.</summary>
        private static string Matching(IEnumerable<string> p_Names, string p_sPart)
        {
            List<string> names = p_Names.ToList();
            return names.FirstOrDefault(n => n == p_sPart) ?? names.FirstOrDefault(n => n.EndsWith("$" + p_sPart, StringComparison.Ordinal))
                ?? names.FirstOrDefault(n => n.Contains(p_sPart));
        }

        /// <summary>Posts the controls' values, as a browser posts hidden fields too, and puts those
        /// of visible bound controls into their components.</summary>
        internal void PostValues()
        {
            VContext.ControlValues.Clear();
            foreach (Control control in Page.AllControls().Where(c => c.ID != null))
            {
                object objValue;
                if (Page.TryGetValue(control, out objValue))
                {
                    VContext.ControlValues[control.UniqueID] = objValue;
                    if (control.Visible)
                        WriteBinding(control, objValue);
                }
            }
        }

        /// <summary>Shows the bound components' values in their controls.</summary>
        internal void ShowBoundValues()
        {
            foreach (Control control in Page.AllControls())
            {
                object objComponent;
                PropertyInfo property = Binding(control, out objComponent);
                if (property != null)
                    Page.SetValue(control, property.GetValue(objComponent));
            }
        }

        private void WriteBinding(Control p_Control, object p_Value)
        {
            object objComponent;
            PropertyInfo property = Binding(p_Control, out objComponent);
            if (property == null || !property.CanWrite)
                return;
            Type type = property.PropertyType;
            property.SetValue(objComponent, type == typeof(int) ? Converter.CastToInt(p_Value)
                : type == typeof(bool) ? (p_Value is bool ? p_Value : Converter.StringToBoolean(Converter.CastToString(p_Value)))
                : (object)Converter.CastToString(p_Value));
        }

        /// <summary>The property named by the control's Bind attribute, "ComponentId.Property".</summary>
        private PropertyInfo Binding(Control p_Control, out object p_Component)
        {
            p_Component = null;
            System.Web.UI.WebControls.WebControl control = p_Control as System.Web.UI.WebControls.WebControl;
            string sBind = control == null ? null : control.Attributes["Bind"];
            int iDot = sBind == null ? -1 : sBind.IndexOf('.');
            if (iDot < 0)
                return null;
            p_Component = CompList.GetByID(sBind.Substring(0, iDot));
            return p_Component == null ? null : p_Component.GetType().GetProperty(sBind.Substring(iDot + 1));
        }
    }

    public abstract class ChildVisualApplet : VisualApplet { }

    /// <summary>An applet shown inside another's view, such as a task's settings panel.</summary>
    public abstract class ContainedVisualApplet : VisualApplet
    {
        /// <summary>Shows the panel; a task's stored settings are handed to it first. The key, id,
        /// task key and parent are the task manager's own.</summary>
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int p_iTaskKey, object p_Parent)
        {
            Core.BatchProcessing.ICalendarBasedTaskApplet task = this as Core.BatchProcessing.ICalendarBasedTaskApplet;
            if (task != null && !string.IsNullOrEmpty(p_sConfig))
                task.TaskConfig = p_sConfig;
            return SetViewPage(PageUrl);
        }
    }

    public class CmdOpenModalWindow : ClientCommand
    {
        public CmdOpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle)
        {
            Url = p_sUrl;
            Width = p_iWidth;
            Height = p_iHeight;
            Title = p_sTitle;
        }

        public string Url { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public string Title { get; private set; }

        public override string ToString()
        {
            return "modal window \"" + Title + "\" " + Width + "x" + Height + " " + Url;
        }
    }

    public class CmdSetTabTitle : ClientCommand
    {
        public CmdSetTabTitle(string p_sTitle)
        {
            Title = p_sTitle;
        }

        public string Title { get; private set; }

        public override string ToString()
        {
            return "tab title \"" + Title + "\"";
        }
    }

    public class CmdCloseModalView : ClientCommand
    {
        public CmdCloseModalView(object[] p_Values)
        {
            Values = p_Values;
        }

        public object[] Values { get; private set; }

        public override string ToString()
        {
            return "modal view closed, returning " + Describe(Values);
        }
    }

    public class CmdOpenApplet : ClientCommand
    {
        public CmdOpenApplet(string p_sMoniker, object[] p_Args, bool p_bOutside)
        {
            Moniker = p_sMoniker;
            Args = p_Args;
            Outside = p_bOutside;
        }

        public string Moniker { get; private set; }
        public object[] Args { get; private set; }
        public bool Outside { get; private set; }

        public override string ToString()
        {
            return (Outside ? "outside applet " : "applet ") + Moniker + " opened with " + Describe(Args) + (Outside ? " (waits for answer)" : "");
        }
    }

    /// <summary>The application server as the host program drives it: the open views (the last is
    /// shown), the message boxes and outside applets waiting for an answer, and what was sent.</summary>
    public class AppletServer
    {
        private readonly List<VisualApplet> m_Views = new List<VisualApplet>();
        private readonly List<Waiting> m_Waiting = new List<Waiting>();
        private int m_iInstances;

        public List<ClientCommand> Sent { get; } = new List<ClientCommand>();

        public VisualApplet Current
        {
            get { return m_Views.LastOrDefault(); }
        }

        public Result Open(string p_sMoniker, params object[] p_Args)
        {
            return Start(null, p_sMoniker, null, p_Args) + Settle();
        }

        /// <summary>An applet of the application is created and shown; any other moniker is an
        /// outside applet that waits for the user's answer.</summary>
        internal Result Start(VisualApplet p_Opener, string p_sMoniker, EventDelegate p_Callback, object[] p_Args)
        {
            Type type = Core.ServerApplication.ServerApplication.FindType(p_sMoniker);
            bool bOutside = type == null || !typeof(VisualApplet).IsAssignableFrom(type);
            if (p_Opener != null)
                Sent.Add(new CmdOpenApplet(p_sMoniker, p_Args, bOutside));
            if (bOutside)
            {
                if (p_Opener == null)
                    return new Result(this, 0, ResultSeverity.Error, "No applet " + p_sMoniker + ".");
                m_Waiting.Add(new Waiting { Applet = p_Opener, Callback = p_Callback, Args = p_Args, SourceId = p_Opener.VContext.SourceID });
                return Result.Success;
            }
            VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
            applet.Server = this;
            applet.Opener = p_Opener;
            applet.Callback = p_Callback;
            applet.OpenerSourceId = p_Opener == null ? "" : p_Opener.VContext.SourceID;
            applet.VContext.InstanceId = "applet" + ++m_iInstances;
            applet.VContext.Moniker = new Moniker(p_sMoniker);
            applet.Page.Sent = Sent;
            Result res = applet.RunSetDefaultValues();
            object objReturned;
            object[] outValues;
            res += Invoke(applet, new[] { "InitView", "InitViewEx" }, p_Args, out objReturned, out outValues);
            if (applet.ViewUrl != null)
            {
                try
                {
                    applet.Page = Core.UI.ViewLoader.Load(applet.ViewUrl.Replace("~", Core.ServerApplication.ServerApplication.SysConfig.ViewsPath));
                }
                catch (Exception e)
                {
                    return res + new Result(this, 0, ResultSeverity.Exception, "The view " + applet.ViewUrl + " does not load: " + e.Message, e);
                }
                applet.Page.Sent = Sent;
                m_Views.Add(applet);
                res += applet.RunInitialLoad();
                applet.ShowBoundValues();
            }
            return res;
        }

        /// <summary>Raises a public method of the shown applet, after posting its page.</summary>
        public Result Click(string p_sHandler, string p_sSourceId, object[] p_Args, out object p_Returned, out object[] p_OutValues)
        {
            p_Returned = null;
            p_OutValues = new object[0];
            VisualApplet applet = Current;
            if (applet == null)
                return new Result(this, 0, ResultSeverity.Error, "No applet is open.");
            applet.PostValues();
            applet.VContext.SourceID = p_sSourceId ?? "";
            return Invoke(applet, new[] { p_sHandler }, p_Args, out p_Returned, out p_OutValues) + Settle();
        }

        /// <summary>Puts a value into a control of the shown page, as the user types or picks it: a
        /// text, true or false, an item's value, or a search range's from and to.</summary>
        public Result Set(string p_sControl, params string[] p_Values)
        {
            Control control = Current == null ? null : Current.Page.FindById(p_sControl);
            System.Web.UI.WebControls.WebControl web = control as System.Web.UI.WebControls.WebControl;
            string sValue = p_Values.FirstOrDefault() ?? "";
            if (control == null || !control.Visible || (web != null && !web.Enabled))
                return new Result(this, 0, ResultSeverity.Error, "The page shows no control " + p_sControl + " that can be changed.");
            if (control is DropDownBox && !((DropDownBox)control).Items.Any(i => i.Value == sValue))
                return new Result(this, 0, ResultSeverity.Error, sValue + " is not an item of " + p_sControl + ".");
            SearchRange range = control as SearchRange;
            if (range != null)
            {
                for (int i = 0; i < range.Items.Count; i++)
                    Page.SetValue(range.Items[i], p_Values.ElementAtOrDefault(i));
                return Result.Success;
            }
            Page.SetValue(control, sValue);
            System.Web.UI.WebControls.RadioButton radio = control as System.Web.UI.WebControls.RadioButton;
            if (radio != null && radio.Checked)
            {
                foreach (System.Web.UI.WebControls.RadioButton other in Current.Page.AllControls().OfType<System.Web.UI.WebControls.RadioButton>()
                    .Where(r => r != radio && r.GroupName == radio.GroupName))
                    other.Checked = false;
            }
            return Result.Success;
        }

        /// <summary>Selects the rows of a grid by key, or marks them deleted.</summary>
        public Result SelectRows(string p_sGrid, bool p_bDeleted, IList<string> p_Keys)
        {
            Grid grid = Current == null ? null : Current.Page.FindById(p_sGrid) as Grid;
            if (grid == null)
                return new Result(this, 0, ResultSeverity.Error, "The page shows no grid " + p_sGrid + ".");
            return p_bDeleted ? grid.State.Delete(p_Keys) : grid.State.Select(p_Keys);
        }

        /// <summary>Gets a public property of the shown applet, or sets it when a value is given.</summary>
        public Result Property(string p_sName, string p_sValue, out object p_Value)
        {
            p_Value = null;
            PropertyInfo property = Current == null ? null : Current.GetType().GetProperty(p_sName);
            if (property == null)
                return new Result(this, 0, ResultSeverity.Error, "The shown applet has no public property " + p_sName + ".");
            Current.PostValues();
            try
            {
                if (p_sValue == null)
                    p_Value = property.GetValue(Current);
                else
                    property.SetValue(Current, p_sValue);
            }
            catch (TargetInvocationException e)
            {
                return new Result(Current, 0, ResultSeverity.Exception, e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException);
            }
            return Result.Success;
        }

        /// <summary>Answers the last message box or outside applet; the values go to its callback.
        /// Links handed to an outside applet to fill get an attachment of the answered catalog.</summary>
        public Result Answer(params object[] p_Values)
        {
            Waiting waiting = m_Waiting.LastOrDefault();
            if (waiting == null)
                return new Result(this, 0, ResultSeverity.Error, "Nothing waits for an answer.");
            m_Waiting.Remove(waiting);
            Result res = Result.Success;
            if (p_Values.Length > 0)
                foreach (IAttachmentLinkCollection links in Handed(waiting.Args))
                    res += links.LinkAttachmentFromCatalog(Converter.CastToString(p_Values[0]));
            if (waiting.Callback != null && !waiting.Applet.IsClosed)
                res += Raise(waiting.Applet, waiting.SourceId, waiting.Callback, p_Values);
            return res + Settle();
        }

        internal void Wait(VisualApplet p_Applet, EventDelegate p_Callback)
        {
            m_Waiting.Add(new Waiting { Applet = p_Applet, Callback = p_Callback, SourceId = p_Applet.VContext.SourceID });
        }

        /// <summary>Removes the closed views; each opener's callback gets the returned values.</summary>
        private Result Settle()
        {
            Result res = Result.Success;
            VisualApplet closed;
            while ((closed = m_Views.FirstOrDefault(a => a.IsClosed)) != null)
            {
                m_Views.Remove(closed);
                closed.RunCleanUp();
                if (closed.Callback != null && closed.Opener != null && !closed.Opener.IsClosed)
                    res += Raise(closed.Opener, closed.OpenerSourceId, closed.Callback, closed.ClosedValues);
            }
            return res;
        }

        private static Result Raise(VisualApplet p_Applet, string p_sSourceId, EventDelegate p_Callback, object[] p_Values)
        {
            p_Applet.PostValues();
            p_Applet.VContext.SourceID = p_sSourceId;
            return p_Callback(p_Values);
        }

        private static IEnumerable<IAttachmentLinkCollection> Handed(object[] p_Args)
        {
            foreach (object objArg in p_Args ?? new object[0])
            {
                if (objArg is IAttachmentLinkCollection)
                    yield return (IAttachmentLinkCollection)objArg;
                else if (objArg is object[])
                    foreach (IAttachmentLinkCollection links in Handed((object[])objArg))
                        yield return links;
            }
        }

        /// <summary>Calls the first public method of these names that the arguments fit; text is
        /// converted to the parameter's type, and out parameters are left for the method.</summary>
        public static Result Invoke(object p_Target, string[] p_Names, object[] p_Args, out object p_Returned, out object[] p_OutValues)
        {
            p_Returned = null;
            p_OutValues = new object[0];
            foreach (MethodInfo method in p_Names.SelectMany(n => p_Target.GetType().GetMethods().Where(m => m.Name == n)))
            {
                object[] callArgs;
                if (!Fit(method.GetParameters(), p_Args, out callArgs))
                    continue;
                try
                {
                    p_Returned = method.Invoke(p_Target, callArgs);
                }
                catch (TargetInvocationException e)
                {
                    return new Result(p_Target, 0, ResultSeverity.Exception, e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException);
                }
                p_OutValues = method.GetParameters().Where(p => p.IsOut).Select(p => callArgs[p.Position]).ToArray();
                return p_Returned as Result ?? Result.Success;
            }
            return new Result(p_Target, 0, ResultSeverity.Error, "No public " + string.Join(" or ", p_Names) + " of " + p_Target.GetType().Name + " takes " + ClientCommand.Describe(p_Args) + ".");
        }

        private static bool Fit(ParameterInfo[] p_Parameters, object[] p_Args, out object[] p_CallArgs)
        {
            p_CallArgs = new object[p_Parameters.Length];
            int iArg = 0;
            foreach (ParameterInfo parameter in p_Parameters)
            {
                if (parameter.IsOut)
                    continue;
                if (parameter.IsDefined(typeof(ParamArrayAttribute), false))
                {
                    p_CallArgs[parameter.Position] = p_Args.Skip(iArg).ToArray();
                    iArg = p_Args.Length;
                }
                else if (iArg >= p_Args.Length || !ConvertArg(p_Args[iArg++], parameter.ParameterType, out p_CallArgs[parameter.Position]))
                    return false;
            }
            return iArg == p_Args.Length;
        }

        private static bool ConvertArg(object p_Arg, Type p_Type, out object p_Value)
        {
            p_Value = p_Arg;
            string sText = p_Arg as string;
            if (p_Arg == null)
                return !p_Type.IsValueType;
            if (p_Type.IsInstanceOfType(p_Arg))
                return true;
            if (sText == null)
                return false;
            int iValue;
            bool bValue;
            if (p_Type == typeof(int) && int.TryParse(sText, out iValue))
                p_Value = iValue;
            else if (p_Type == typeof(bool) && bool.TryParse(sText, out bValue))
                p_Value = bValue;
            else if (p_Type.IsEnum && Enum.GetNames(p_Type).Contains(sText))
                p_Value = Enum.Parse(p_Type, sText);
            else
                return false;
            return true;
        }

        private class Waiting
        {
            public VisualApplet Applet;
            public EventDelegate Callback;
            public object[] Args;
            public string SourceId;
        }
    }
}
