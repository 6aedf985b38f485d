/*
 * Generates a schedule's correspondence and hands the resulting file to the browser as a download.
 * It loads the schedule by key and takes the report from the schedule's setup. It has the
 * correspondence utility transform that report, then loads the schedule's stored correspondence
 * rows and reads the first row's file from disk. It queues that file on the page as a download
 * command. Each step runs only while the accumulated result is still a success, and a missing
 * schedule or report ends with a message box instead of a download.
 */
using System.IO;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// Generates the correspondence of one schedule and sends its file, as the schedule lookup's
    /// download does. It has no view of its own.
    /// </summary>
    public class CorrespondenceImageApplet : ChildVisualApplet
    {
        private const string m_CORRESPONDENCESCHEDULEMONIKER = "Welririx.Core.Correspondence.CorrespondenceSchedule";
        private const string m_CORRESPONDENCESMONIKER = "Welririx.Core.Correspondence.CorrespondenceCollection";

        protected override string PageUrl
        {
            get { return NullDefault.StringDefault; }
        }

        /// <summary>
        /// Returns the accumulated result of every step. Only the two message-box cases and the
        /// null-component case return early.
        /// </summary>
        public Result InitView(int p_iCorrespondenceScheduleKey)
        {
            Result res = Result.Success;
            ICorrespondenceSchedule objSchedule = NewComponent(m_CORRESPONDENCESCHEDULEMONIKER, CurrentUser) as ICorrespondenceSchedule;
            ICorrespondenceCollection objCorrespondences = NewComponent(m_CORRESPONDENCESMONIKER, CurrentUser) as ICorrespondenceCollection;
            // Either component can be null when its moniker does not create an object that
            // implements the expected interface.
            if (objSchedule == null || objCorrespondences == null)
            {
                return new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                    "Null CorrespondenceSchedule or CorrespondenceCollection object in InitView().");
            }

            objSchedule.CorrespondenceScheduleKey = p_iCorrespondenceScheduleKey;
            res += objSchedule.LoadByKey();
            // A load that succeeds but finds no row is reported to the user in a message box, not
            // as an error result.
            if (res.IsSuccess && !objSchedule.IsLoaded)
                return res + OpenMessageBox("There is no correspondence schedule " + p_iCorrespondenceScheduleKey + ".");

            // As in the schedule lookup, a print report takes precedence over an attachment report.
            ICorrespondenceReport objReport = objSchedule.CorrespondenceProcessSetup.PrintReportInfo ?? objSchedule.CorrespondenceProcessSetup.AttachmentReportInfo;
            if (res.IsSuccess && objReport == null)
                return res + OpenMessageBox("This option only works with the existence of the Print or Attachment Report in Correspondence Process Setup.");

            if (res.IsSuccess)
                res += CorrespondenceUtility.TransformCorrespondenceReport(objReport.ReportId, "Print", objSchedule, NullDefault.StringDefault);
            if (res.IsSuccess)
            {
                objCorrespondences.CorrespondenceSchedule = p_iCorrespondenceScheduleKey;
                res += objCorrespondences.Load();
            }
            // Only the first correspondence is sent, which is the one with the lowest
            // CorrespondenceKey given the collection's ordering. With no rows, nothing is queued
            // and the result stays a success.
            if (res.IsSuccess && objCorrespondences.Count > 0)
            {
                CmdDownloadAttachment cmdDownload = new CmdDownloadAttachment();
                cmdDownload.FileName = objCorrespondences[0].FileName;
                cmdDownload.ContentType = EMail.GetMimeType(objReport.ReportOutputType);
                cmdDownload.ShowOpenSaveDialog = true;
                // The full path is the folder and the file name joined as plain strings, so it
                // relies on the folder ending with a separator.
                cmdDownload.Data = File.ReadAllBytes(objCorrespondences[0].CorrespondenceFilePath + objCorrespondences[0].FileName);
                res += Page.AddCommand(cmdDownload);
            }
            return res;
        }

        /// <summary>
        /// Local result codes.
        /// </summary>
        public struct AppletResultCodes
        {
            /// <summary>
            /// The code that InitView reports when a component cannot be created.
            /// </summary>
            public const long NULLComponent = 0L;
        }
    }
}
