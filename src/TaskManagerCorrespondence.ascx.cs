using System;
using Welririx.Core;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.Core.Correspondence
{
	/// <summary>
	/// Host control for the task panel; it holds no task fields, and the applet reads and writes
	/// its checkboxes.
	/// </summary>
	public class TaskManagerCorrespondence : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GroupArea gaBlank;
		protected Welririx.UI.Web.Controls.Label lblMessage;
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent is called before base.OnInit so Page_Load is wired before init
			// completes.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


	}
}
