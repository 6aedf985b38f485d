/*
 * Gives each test a new folder under the temp path and points the shared static settings at a
 * database file and an application space inside it, so the next call through DataProvider.Default
 * makes a provider for that file and its first connection fills the new database from the schema
 * files. The row helpers work straight through that provider and fail the test on any unsuccessful
 * result; AddSetup, AddReport and AddSchedule return the new row's key for later use. Open, Click,
 * ClickFrom and Answer clear the server's Sent list first, so Sent, Messages, Opened and Closed
 * hold only what the last action sent. Parallel runs are off for the assembly, because each test's
 * constructor rewrites the same static settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Correspondence;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;
using Application = Welririx.Core.ServerApplication.ServerApplication;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Core.Correspondence.Tests
{
    /// <summary>
    /// Drives the applets through the stand-in server as the host program does, on a new database.
    /// </summary>
    public abstract class AppletTest : IDisposable
    {
        /// <summary>
        /// Full class names of the applets, passed to Open as monikers.
        /// </summary>
        protected const string Lookup = "Welririx.Core.Correspondence.CorrespondenceSetupLookupApplet";
        protected const string Dialog = "Welririx.Core.Correspondence.CorrespondenceSetupApplet";
        protected const string Schedules = "Welririx.Core.Correspondence.LookupCorrespondenceScheduleApplet";
        protected const string TaskPanel = "Welririx.Core.Correspondence.TaskManagerCorrespondenceApplet";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own server and folder.
        /// </summary>
        protected readonly AppletServer Server = new AppletServer();
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so no two tests share a folder.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "correspondence-tests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Returned and OutValues are filled by ClickFrom's out arguments and hold only the last
        /// click's values.
        /// </summary>
        protected object Returned;
        protected object[] OutValues;

        protected AppletTest()
        {
            Directory.CreateDirectory(Folder);
            // DataProvider.Default compares this file with the one it holds, so the change makes
            // it build a new provider; the file does not exist yet, so the first connection runs
            // the schema files.
            Application.SysConfig.DatabaseFile = Path.Combine(Folder, "test.db");
            Application.SysConfig.ApplicationSpacePath = Path.Combine(Folder, "appspace");
        }

        /// <summary>
        /// Deletes the folder with everything in it, including the database and the application
        /// space.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// The key is last_insert_rowid, read on the same connection right after the insert; a
        /// failed insert fails the test with the result's description.
        /// </summary>
        protected static int Insert(string p_sSql, params object[] p_Values)
        {
            int iKey;
            Result res = DataProvider.Default.Insert(p_sSql, out iKey, p_Values);
            Assert.True(res.IsSuccess, res.Description);
            return iKey;
        }

        protected static void Execute(string p_sSql, params object[] p_Values)
        {
            Result res = DataProvider.Default.Execute(p_sSql, p_Values);
            Assert.True(res.IsSuccess, res.Description);
        }

        /// <summary>
        /// Gives the first column of the first row; an empty result throws instead of giving null.
        /// </summary>
        protected static object Scalar(string p_sSql, params object[] p_Values)
        {
            DataTable dtResult;
            Assert.True(DataProvider.Default.Select(p_sSql, out dtResult, p_Values).IsSuccess);
            return dtResult.Rows[0][0];
        }

        /// <summary>
        /// SavedInFileSystem is derived from the folder: the default "" stores false (0), while a
        /// folder of "out" stores true (1) with FilePath "out". Descript is the name plus " text",
        /// and the report keys default to 0.
        /// </summary>
        protected static int AddSetup(string p_sName, int p_iType, int p_iDelivery = 1, string p_sFolder = "", int p_iPrintReport = 0, int p_iAttachmentReport = 0)
        {
            return Insert("INSERT INTO CorrProcessSetup (Name, Descript, SetupType, Delivery, SavedInFileSystem, FilePath, PrintReport, AttachmentReport) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", p_sName, p_sName + " text", p_iType, p_iDelivery, p_sFolder != "", p_sFolder,
                p_iPrintReport, p_iAttachmentReport);
        }

        protected static int AddReport(string p_sName, string p_sType = "Standard", string p_sOutput = "Pdf")
        {
            return Insert("INSERT INTO Report (ReportName, ReportType, OutputType) VALUES (@p0, @p1, @p2)", p_sName, p_sType, p_sOutput);
        }

        /// <summary>
        /// The status is stored as its number and the dates as text, so "2026-12-20" is stored as
        /// "2026-12-20 00:00:00"; the sent flag defaults to "N".
        /// </summary>
        protected static int AddSchedule(int p_iSetup, int p_iAccount, CorrespondenceStatus p_Status, string p_sScheduled = "2026-12-20", string p_sStart = "2026-12-21", string p_sSent = "N")
        {
            return Insert("INSERT INTO CorrSchedule (CorrProcessSetupKey, AccountKey, Status, CORRSENTFLAG, ScheduledDate, StartDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                p_iSetup, p_iAccount, p_Status, p_sSent, DateTime.Parse(p_sScheduled), DateTime.Parse(p_sStart));
        }

        protected Result Open(string p_sMoniker, params object[] p_Args)
        {
            Server.Sent.Clear();
            return Server.Open(p_sMoniker, p_Args);
        }

        protected Result Click(string p_sHandler, params object[] p_Args)
        {
            return ClickFrom("", p_sHandler, p_Args);
        }

        /// <summary>
        /// Click passes "" as the source; each call overwrites Returned and OutValues.
        /// </summary>
        protected Result ClickFrom(string p_sSource, string p_sHandler, params object[] p_Args)
        {
            Server.Sent.Clear();
            return Server.Click(p_sHandler, p_sSource, p_Args, out Returned, out OutValues);
        }

        protected void Set(string p_sControl, params string[] p_Values)
        {
            Result res = Server.Set(p_sControl, p_Values);
            Assert.True(res.IsSuccess, res.Description);
        }

        /// <summary>
        /// The row keys go to the server as strings; a failed selection fails the test.
        /// </summary>
        protected void Select(string p_sGrid, params int[] p_Keys)
        {
            Assert.True(Server.SelectRows(p_sGrid, false, p_Keys.Select(k => k.ToString()).ToList()).IsSuccess);
        }

        protected Result Answer(params object[] p_Values)
        {
            Server.Sent.Clear();
            return Server.Answer(p_Values);
        }

        /// <summary>
        /// Looks in the current applet's page; a control of another type gives null.
        /// </summary>
        protected T Control<T>(string p_sId) where T : class
        {
            return Server.Current.Page.FindById(p_sId) as T;
        }

        protected string Text(string p_sId)
        {
            return Control<System.Web.UI.WebControls.TextBox>(p_sId).Text;
        }

        /// <summary>
        /// Reads the control's "Required" attribute, not a property.
        /// </summary>
        protected bool Required(string p_sId)
        {
            return Converter.StringToBoolean(Control<System.Web.UI.WebControls.WebControl>(p_sId).Attributes["Required"]);
        }

        /// <summary>
        /// One string per row of the grid's state, in row order.
        /// </summary>
        protected List<string> Column(string p_sGrid, string p_sColumn)
        {
            return Control<Grid>(p_sGrid).State.Rows.Select(r => Converter.CastToString(r[p_sColumn])).ToList();
        }

        protected IEnumerable<T> Sent<T>()
        {
            return Server.Sent.OfType<T>();
        }

        /// <summary>
        /// The messages sent by the last action, joined by "|"; none gives an empty string.
        /// </summary>
        protected string Messages
        {
            get { return string.Join("|", Sent<CmdShowMessageBox>().Select(m => m.Message)); }
        }

        /// <summary>
        /// Single() throws unless exactly one applet was opened by the last action, so this also
        /// checks the count.
        /// </summary>
        protected object[] Opened
        {
            get { return Sent<CmdOpenApplet>().Single().Args; }
        }

        /// <summary>
        /// Throws unless exactly one modal view was closed by the last action.
        /// </summary>
        protected object[] Closed
        {
            get { return Sent<CmdCloseModalView>().Single().Values; }
        }
    }
}
