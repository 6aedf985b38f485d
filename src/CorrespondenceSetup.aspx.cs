/*
 * Declares the server controls of a correspondence setup form as protected fields for the page's
 * markup to bind: text boxes for process, definition, XSLT, storage-day, scheduling-day and
 * file-path values, drop-downs for sending channel and MIME type, checkboxes for attachment,
 * scheduling and file-system saving, plus navigation and buttons.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.Correspondence
{
	public class CorrespondenceSetupPage : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.GroupArea gaCorrespondenceSetup;
		protected Welririx.UI.Web.Controls.EditBox ebProcessType;
		protected Welririx.UI.Web.Controls.EditBox ebMoniker;
		protected Welririx.UI.Web.Controls.EditBox ebCorrespondenceDefinition;
		protected Welririx.UI.Web.Controls.EditBox ebXsltFile;
		protected Welririx.UI.Web.Controls.DropDownBox ddSendVia;
		protected Welririx.UI.Web.Controls.CheckBox chkAttachment;
		protected Welririx.UI.Web.Controls.EditBox ebDaysToStore;
		protected Welririx.UI.Web.Controls.EditBox ebAttachmentCatalog;
		protected Welririx.UI.Web.Controls.EditBox ebSendCorrespondenceAfterDays;
		protected Welririx.UI.Web.Controls.CheckBox chkScheduleCorrespondenceCreation;
		protected Welririx.UI.Web.Controls.EditBox ebCreateCorrespondenceAfterDays;
		protected Welririx.UI.Web.Controls.CheckBox chkCorrespondenceSavedOnFileSystem;
		protected Welririx.UI.Web.Controls.EditBox ebFilePath;
		protected Welririx.UI.Web.Controls.DropDownBox ddMimeType;
		protected Welririx.UI.Web.Controls.NavigationBar navBar;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnSpacer;
		protected Welririx.UI.Web.Controls.Button btnClose;

		/// <summary>
		/// The handler has no body, so this page adds no load-time behavior beyond what its base
		/// Page class does.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

	}
}
