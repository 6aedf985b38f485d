// Stand-in for the framework's Web controls (Welririx.UI.Web.Controls). Each control derives from
// the System.Web control it stands for; the stand-in adds the grid state and the client commands
// that an applet sends to the browser. Not the framework's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using WebControls = System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
        /// <summary>Where the commands of this page are recorded for the host to print.</summary>
        internal IList<ClientCommand> Sent { get; set; }

        /// <summary>Applies the command to the page as the browser would, and records it.</summary>
        public Result AddCommand(ClientCommand p_Command)
        {
            Result res = p_Command.Apply(this);
            if (Sent != null)
                Sent.Add(p_Command);
            return res;
        }

        /// <summary>Every control of the page, parents before their children.</summary>
        public IEnumerable<Control> AllControls()
        {
            Stack<Control> stack = new Stack<Control>(Controls.Cast<Control>().Reverse());
            while (stack.Count > 0)
            {
                Control control = stack.Pop();
                yield return control;
                foreach (Control child in control.Controls.Cast<Control>().Reverse())
                    stack.Push(child);
            }
        }

        /// <summary>The control with this decorated name, else the first with this id.</summary>
        public Control FindById(string p_sId)
        {
            List<Control> named = AllControls().Where(c => c.ID != null).ToList();
            return named.FirstOrDefault(c => c.UniqueID == p_sId) ?? named.FirstOrDefault(c => c.ID == p_sId);
        }

        /// <summary>The value a control posts: text, check state, selected value, grid state or the
        /// search range itself. Labels, buttons and containers post none.</summary>
        public static bool TryGetValue(Control p_Control, out object p_Value)
        {
            p_Value = null;
            if (p_Control is WebControls.TextBox)
                p_Value = ((WebControls.TextBox)p_Control).Text;
            else if (p_Control is WebControls.CheckBox)
                p_Value = ((WebControls.CheckBox)p_Control).Checked;
            else if (p_Control is DropDownBox)
                p_Value = ((DropDownBox)p_Control).SelectedValue;
            else if (p_Control is Grid)
                p_Value = ((Grid)p_Control).State;
            else if (p_Control is SearchRange)
                p_Value = p_Control;
            return p_Value != null;
        }

        public static void SetValue(Control p_Control, object p_Value)
        {
            if (p_Control is WebControls.TextBox)
                ((WebControls.TextBox)p_Control).Text = Converter.CastToString(p_Value);
            else if (p_Control is WebControls.CheckBox)
                ((WebControls.CheckBox)p_Control).Checked = p_Value is bool ? (bool)p_Value : Converter.StringToBoolean(Converter.CastToString(p_Value));
            else if (p_Control is DropDownBox)
                ((DropDownBox)p_Control).SelectedValue = Converter.CastToString(p_Value);
        }

        /// <summary>Sets a property of the control (case ignored), else one of its HTML attributes.</summary>
        public static void SetAttribute(object p_Control, string p_sName, object p_Value)
        {
            PropertyInfo property = p_Control.GetType().GetProperty(p_sName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && property.CanWrite)
            {
                Type type = property.PropertyType;
                string sText = Converter.CastToString(p_Value);
                object objValue = type.IsInstanceOfType(p_Value) ? p_Value
                    : type == typeof(bool) ? Converter.StringToBoolean(sText)
                    : type.IsEnum ? Enum.Parse(type, sText, true)
                    : Convert.ChangeType(sText, type);
                property.SetValue(p_Control, objValue);
            }
            else if (p_Control is IAttributeAccessor)
                ((IAttributeAccessor)p_Control).SetAttribute(p_sName, Converter.CastToString(p_Value));
        }
    }

    public class GroupArea : WebControls.Panel { }

    public class NavigationBar : WebControls.Panel { }

    public class EditBox : WebControls.TextBox
    {
        public bool HasPopupButton { get; set; }
    }

    public class CheckBox : WebControls.CheckBox { }

    public class RadioButton : WebControls.RadioButton { }

    public class Button : WebControls.Button { }

    public class Label : WebControls.Label { }

    public class DropDownItem
    {
        public DropDownItem() { }

        public DropDownItem(string p_sText, string p_sValue) : this(p_sText, p_sValue, "") { }

        public DropDownItem(string p_sText, string p_sValue, string p_sToolTip)
        {
            Text = p_sText;
            Value = p_sValue;
            ToolTip = p_sToolTip;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string ToolTip { get; set; }
    }

    public class DropDownBox : WebControls.WebControl
    {
        private string m_sSelectedValue = "";

        public List<DropDownItem> Items { get; } = new List<DropDownItem>();

        /// <summary>As in a browser's select, a value that is no item's selects the first item.</summary>
        public string SelectedValue
        {
            get
            {
                return Items.Any(i => i.Value == m_sSelectedValue) ? m_sSelectedValue
                    : Items.Count > 0 ? Items[0].Value : "";
            }
            set { m_sSelectedValue = value ?? ""; }
        }

        public void AddItem(DropDownItem p_Item)
        {
            Items.Add(p_Item);
        }

        protected override void AddParsedSubObject(object p_Object)
        {
            if (p_Object is DropDownItem)
                AddItem((DropDownItem)p_Object);
            else
                base.AddParsedSubObject(p_Object);
        }
    }

    /// <summary>A from and a to box; Items holds the two edit boxes.</summary>
    public class SearchRange : WebControls.WebControl
    {
        public List<Control> Items { get; } = new List<Control>();

        protected override void AddParsedSubObject(object p_Object)
        {
            base.AddParsedSubObject(p_Object);
            if (p_Object is EditBox)
                Items.Add((Control)p_Object);
        }
    }

    public class GridColumn : Control
    {
        public string DataField { get; set; }
        public string HeaderText { get; set; }
    }

    /// <summary>A grid over a table pager; its columns are the GridColumn controls it holds.</summary>
    public class Grid : WebControls.WebControl
    {
        public Grid()
        {
            State = new GridState(this);
        }

        /// <summary>The data column that identifies a row.</summary>
        public string KeyField { get; set; }
        public GridState State { get; private set; }

        public IEnumerable<GridColumn> Columns
        {
            get { return Controls.OfType<GridColumn>(); }
        }

        public Result AddData(DataTablePager p_Pager, bool p_bKeepSelection = false)
        {
            return State.AddData(p_Pager, p_bKeepSelection);
        }
    }

    /// <summary>What a grid posts: its data source and the rows the user selected or deleted.</summary>
    public class GridState
    {
        private readonly Grid m_Grid;

        public GridState(Grid p_Grid)
        {
            m_Grid = p_Grid;
        }

        public object DataSource { get; private set; }
        public List<GridRow> SelectedRows { get; } = new List<GridRow>();
        public object SelectedKey { get; set; }
        public ArrayList DeletedKeys { get; } = new ArrayList();

        public IEnumerable<DataRow> Rows
        {
            get { return DataSource == null ? Enumerable.Empty<DataRow>() : ((DataView)DataSource).Table.Rows.Cast<DataRow>(); }
        }

        public Result AddData(DataTablePager p_Pager, bool p_bKeepSelection = false)
        {
            DataSource = new DataViewPager(p_Pager);
            if (!p_bKeepSelection)
                ClearSelection();
            return Result.Success;
        }

        public void ClearData()
        {
            DataSource = null;
            ClearSelection();
        }

        /// <summary>The stand-in shows a grid's rows as they are whenever it is shown, so a refresh
        /// has nothing more to draw.</summary>
        public Result Refresh(bool p_bRebind)
        {
            return Result.Success;
        }

        /// <summary>The state of a grid with one row of these cells, selected, as a popup returns it;
        /// the first cell is the key.</summary>
        public static GridState OfSelectedRow(IList<KeyValuePair<string, string>> p_Cells)
        {
            DataTable dtRow = new DataTable();
            foreach (KeyValuePair<string, string> cell in p_Cells)
                dtRow.Columns.Add(cell.Key);
            dtRow.Rows.Add(p_Cells.Select(c => (object)c.Value).ToArray());
            Grid gdRow = new Grid { KeyField = p_Cells[0].Key };
            gdRow.AddData(new DataTablePager(dtRow));
            gdRow.State.Select(new[] { p_Cells[0].Value });
            return gdRow.State;
        }

        /// <summary>Selects the rows with these keys, as a user's clicks would; the first is the
        /// selected key, posted as text.</summary>
        public Result Select(IList<string> p_Keys)
        {
            ClearSelection();
            foreach (string sKey in p_Keys)
            {
                DataRow row = Rows.FirstOrDefault(r => Converter.CastToString(r[m_Grid.KeyField]) == sKey);
                if (row == null)
                    return new Result(this, 0, ResultSeverity.Error, "The grid " + m_Grid.ID + " has no row with the key " + sKey + ".");
                SelectedRows.Add(new GridRow(row));
            }
            SelectedKey = p_Keys.FirstOrDefault();
            return Result.Success;
        }

        /// <summary>Marks the rows with these keys as deleted by the user.</summary>
        public Result Delete(IList<string> p_Keys)
        {
            Result res = Select(p_Keys);
            if (res.IsSuccess)
                DeletedKeys.AddRange(p_Keys.ToArray());
            return res;
        }

        private void ClearSelection()
        {
            SelectedRows.Clear();
            SelectedKey = null;
            DeletedKeys.Clear();
        }

        public class GridRow
        {
            public GridRow(DataRow p_Row)
            {
                Cells = new CellCollection(p_Row);
            }

            public CellCollection Cells { get; private set; }
        }

        public class CellCollection
        {
            private readonly DataRow m_Row;

            public CellCollection(DataRow p_Row)
            {
                m_Row = p_Row;
            }

            /// <summary>The cell of a data column, its name's case ignored.</summary>
            public GridCell this[string p_sColumn]
            {
                get { return new GridCell(m_Row.Table.Columns.Contains(p_sColumn) ? m_Row[p_sColumn] : null); }
            }
        }

        public class GridCell
        {
            public GridCell(object p_Value)
            {
                Value = p_Value;
            }

            public object Value { get; private set; }
        }
    }

    /// <summary>Something an applet sends to the browser.</summary>
    public abstract class ClientCommand
    {
        internal virtual Result Apply(Page p_Page)
        {
            return Result.Success;
        }

        protected static Result Missing(string p_sControl)
        {
            return new Result(p_sControl, 0, ResultSeverity.Error, "The page has no control " + p_sControl + ".");
        }

        /// <summary>A value as the host prints it.</summary>
        public static string Describe(object p_Value)
        {
            if (p_Value == null)
                return "null";
            if (p_Value is string)
                return "\"" + p_Value + "\"";
            if (p_Value is object[])
                return "[" + string.Join(", ", ((object[])p_Value).Select(Describe)) + "]";
            return p_Value.ToString();
        }
    }

    public class CmdShowMessageBox : ClientCommand
    {
        public enum MessageBoxType { OK, OKOnly, Information, Warning }
        public enum MessageBoxButton { OK, YesNo }

        public CmdShowMessageBox(string p_sMessage, MessageBoxType p_Type, MessageBoxButton p_Button, string p_sTitle)
        {
            Message = p_sMessage;
            Type = p_Type;
            Button = p_Button;
            Title = p_sTitle;
        }

        public string Message { get; private set; }
        public MessageBoxType Type { get; private set; }
        public MessageBoxButton Button { get; private set; }
        public string Title { get; private set; }

        public override string ToString()
        {
            return "message box [" + Type + (Button == MessageBoxButton.YesNo ? ", Yes/No" : "") + "] "
                + (string.IsNullOrEmpty(Title) ? "" : Title + ": ") + Message;
        }
    }

    public class CmdSetValidationMsg : ClientCommand
    {
        public CmdSetValidationMsg(string p_sControl, string p_sMessage)
        {
            Control = p_sControl;
            Message = p_sMessage;
        }

        public string Control { get; private set; }
        public string Message { get; private set; }

        public override string ToString()
        {
            return "validation message on " + Control + ": " + Message;
        }
    }

    public class CmdSetControlAttribute : ClientCommand
    {
        public CmdSetControlAttribute(string p_sControl, string p_sAttribute, object p_Value)
        {
            Control = p_sControl;
            Attribute = p_sAttribute;
            Value = p_Value;
        }

        public string Control { get; private set; }
        public string Attribute { get; private set; }
        public object Value { get; private set; }

        internal override Result Apply(Page p_Page)
        {
            Control control = p_Page.FindById(Control);
            if (control == null)
                return Missing(Control);
            Page.SetAttribute(control, Attribute, Value);
            return Result.Success;
        }

        public override string ToString()
        {
            return "attribute " + Control + "." + Attribute + " = " + Describe(Value);
        }
    }

    public class CmdSetInternalButtonDisabled : ClientCommand
    {
        public CmdSetInternalButtonDisabled(string p_sButton, bool p_bDisabled)
        {
            Button = p_sButton;
            Disabled = p_bDisabled;
        }

        public string Button { get; private set; }
        public bool Disabled { get; private set; }

        internal override Result Apply(Page p_Page)
        {
            WebControls.WebControl button = p_Page.FindById(Button) as WebControls.WebControl;
            if (button == null)
                return Missing(Button);
            button.Enabled = !Disabled;
            return Result.Success;
        }

        public override string ToString()
        {
            return "button " + Button + (Disabled ? " disabled" : " enabled");
        }
    }

    public class CmdSetControlValue : ClientCommand
    {
        public CmdSetControlValue(string p_sControl, object p_Value)
        {
            Control = p_sControl;
            Value = p_Value;
        }

        public string Control { get; private set; }
        public object Value { get; private set; }

        internal override Result Apply(Page p_Page)
        {
            Control control = p_Page.FindById(Control);
            if (control == null)
                return Missing(Control);
            Page.SetValue(control, Value);
            return Result.Success;
        }

        public override string ToString()
        {
            return "value " + Control + " = " + Describe(Value);
        }
    }

    public class CmdDownloadAttachment : ClientCommand
    {
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public bool ShowOpenSaveDialog { get; set; }
        public byte[] Data { get; set; }

        public override string ToString()
        {
            return "download " + FileName + " (" + ContentType + ", " + (Data == null ? 0 : Data.Length) + " bytes)";
        }
    }
}
