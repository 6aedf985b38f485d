/*
 * Drives the correspondence schedule lookup applet. Each test opens the applet, sets filter
 * controls, clicks handlers by name and then reads back grid columns, sent commands, message text
 * and database rows. The constructor builds a fixture shared by every test: an output folder, two
 * accounts and two setups. One is a statement setup of type 1 that saves into that folder and has
 * a print report; the other is a reminder setup of type 2 with only an attachment report. Each
 * test adds its own schedules before opening the lookup, and the grid lists them in the order they
 * were added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Core.Correspondence.Tests
{
    public class ScheduleLookupTests : AppletTest
    {
        /// <summary>
        /// The grid id and the search handler name are used by most tests, so renaming either in
        /// the applet needs one change here.
        /// </summary>
        private const string m_Grid = "gdCorrespondenceSchedule";
        private const string m_Search = "OnSearchCorrespondences";
        /// <summary>
        /// Ends with a directory separator, so file names can be appended by plain concatenation,
        /// matching the FilePath values stored for correspondence rows.
        /// </summary>
        private readonly string m_sOut;
        private readonly int m_iAccount1;
        private readonly int m_iAccount2;
        private readonly int m_iStatement;
        private readonly int m_iReminder;

        public ScheduleLookupTests()
        {
            m_sOut = Path.Combine(Folder, "out") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(m_sOut);
            m_iAccount1 = Insert("INSERT INTO Account (Number) VALUES ('1001')");
            m_iAccount2 = Insert("INSERT INTO Account (Number) VALUES ('1002')");
            // The statement setup gets the output folder as its path and a print report. The
            // reminder gets only an attachment report, and the download and resend tests depend on
            // that difference.
            m_iStatement = AddSetup("Monthly statement", 1, 2, m_sOut, p_iPrintReport: AddReport("Statement print"));
            m_iReminder = AddSetup("Payment reminder", 2, 1, p_iAttachmentReport: AddReport("Reminder letter"));
        }

        /// <summary>
        /// An empty file name and path stand for a correspondence with no stored file. The grid
        /// shows such a row as a DownLoad File link.
        /// </summary>
        private static void AddCorrespondence(int p_iSchedule, string p_sFileName, string p_sFilePath)
        {
            Insert("INSERT INTO Correspondence (CorrScheduleKey, FileName, FilePath) VALUES (@p0, @p1, @p2)", p_iSchedule, p_sFileName, p_sFilePath);
        }

        /// <summary>
        /// The grid's key column holds strings, so the expected keys are converted to match.
        /// </summary>
        private string[] Keys(params int[] p_Keys)
        {
            return p_Keys.Select(k => k.ToString()).ToArray();
        }

        /// <summary>
        /// Returns the raw status column, which the provider hands back as a long; that is why
        /// assertions compare against 1L, 2L, 4L or 5L.
        /// </summary>
        private object Status(int p_iSchedule)
        {
            return Scalar("SELECT Status FROM CorrSchedule WHERE CorrScheduleKey = @p0", p_iSchedule);
        }

        [Fact]
        public void OpenShowsTheFiltersWithoutSearching()
        {
            // Opening alone must not search. A scheduled row exists, yet the grid stays empty, and
            // it also stays empty when the lookup is opened with extra arguments.
            AddSchedule(m_iStatement, m_iAccount1, CorrespondenceStatus.Scheduled);
            Assert.True(Open(Schedules).IsSuccess);
            Assert.Equal("Correspondence Schedule Lookup", Sent<CmdSetTabTitle>().Single().Title);
            Assert.Equal(new[] { "All", "Scheduled", "Processing", "Failed", "Cancelled", "Resend" }, Control<DropDownBox>("ddbStatus").Items.Select(i => i.Value));
            Assert.Equal(new[] { "All", "Bill Statement", "Payment Reminder", "Service Order Notice" }, Control<DropDownBox>("ddbSetupType").Items.Select(i => i.Text));
            Assert.Empty(Column(m_Grid, "CorrScheduleKey"));
            Assert.True(Open(Schedules, 1, false).IsSuccess);
            Assert.Empty(Column(m_Grid, "CorrScheduleKey"));

            // Opened with an account number and the last flag set, the lookup is sent as a modal
            // window with that account fixed: the box is filled, disabled and has no popup button.
            Assert.True(Open(Schedules, 0, "1002", true).IsSuccess);
            Assert.Equal("Correspondence Schedule Lookup", Sent<CmdOpenModalWindow>().Single().Title);
            EditBox ebAccount = Control<EditBox>("ebAccount");
            Assert.Equal("1002", ebAccount.Text);
            Assert.False(ebAccount.Enabled || ebAccount.HasPopupButton);
        }

        [Fact]
        public void SearchShowsSetupAccountStatusAndTheCorrespondenceColumn()
        {
            // Five schedules cover each way the correspondence column is filled. Traced row by
            // row: Scheduled shows Scheduled; a sent Failed row shows nothing; Resend shows
            // Processing; a row with a stored file shows that file's name; and a Failed row whose
            // correspondence has no file shows DownLoad File.
            AddSchedule(m_iStatement, m_iAccount1, CorrespondenceStatus.Scheduled);
            AddSchedule(m_iStatement, m_iAccount2, CorrespondenceStatus.Failed, p_sSent: "Y");
            AddSchedule(m_iReminder, m_iAccount1, CorrespondenceStatus.Resend);
            AddCorrespondence(AddSchedule(m_iStatement, m_iAccount2, CorrespondenceStatus.Cancelled), "stored.pdf", m_sOut);
            AddCorrespondence(AddSchedule(m_iReminder, m_iAccount2, CorrespondenceStatus.Failed), "", "");
            Open(Schedules);
            Assert.True(Click(m_Search).IsSuccess);
            Assert.Equal(new[] { "Monthly statement", "Monthly statement", "Payment reminder", "Monthly statement", "Payment reminder" }, Column(m_Grid, "gcSetupName"));
            Assert.Equal(new[] { "Bill Statement", "Bill Statement", "Payment Reminder", "Bill Statement", "Payment Reminder" }, Column(m_Grid, "gcSetupTypeName"));
            Assert.Equal(new[] { "1001", "1002", "1001", "1002", "1002" }, Column(m_Grid, "gcAccountNumber"));
            Assert.Equal(new[] { "Scheduled", "Failed", "Resend", "Cancelled", "Failed" }, Column(m_Grid, "gcStatus"));
            Assert.Equal(new[] { "Scheduled", "", "Processing", "stored.pdf", "DownLoad File" }, Column(m_Grid, "gcCorrespondence"));
        }

        [Fact]
        public void SearchNarrowsBySetupNameAccountAndStatus()
        {
            int iStatement = AddSchedule(m_iStatement, m_iAccount1, CorrespondenceStatus.Scheduled);
            int iReminder = AddSchedule(m_iReminder, m_iAccount2, CorrespondenceStatus.Failed);
            Open(Schedules);
            // The setup name box takes a pattern with percent wildcards, so %remind% matches only
            // the reminder setup.
            Set("ebSetupName", "%remind%");
            Click(m_Search);
            Assert.Equal(Keys(iReminder), Column(m_Grid, "CorrScheduleKey"));
            // Each filter is cleared before the next one is set, so every search checks a single
            // filter.
            Set("ebSetupName", "");
            Set("ebAccount", "1001");
            Click(m_Search);
            Assert.Equal(Keys(iStatement), Column(m_Grid, "CorrScheduleKey"));
            // An account number that no account has gives an empty grid; the filter is not
            // ignored.
            Set("ebAccount", "9999");
            Click(m_Search);
            Assert.Empty(Column(m_Grid, "CorrScheduleKey"));
            Set("ebAccount", "");
            Set("ddbStatus", "Failed");
            Click(m_Search);
            Assert.Equal(Keys(iReminder), Column(m_Grid, "CorrScheduleKey"));
        }

        [Fact]
        public void SearchNarrowsByScheduledAndStartDates()
        {
            // The fourth argument is the schedule date and the fifth the start date, one day apart
            // in each row. Two rows are in 2020 and one is a few days from today.
            int iOld = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled, "2020-03-10", "2020-03-11");
            int iOlder = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled, "2020-01-10", "2020-01-11");
            int iSoon = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled, DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(4).ToString("yyyy-MM-dd"));
            Open(Schedules);
            // Choosing the equals options while their date boxes are empty applies no date filter,
            // so all three rows come back.
            Set("rbScheduleDateEquals", "true");
            Set("rbStartDateEquals", "true");
            Assert.True(Click(m_Search).IsSuccess);
            Assert.Equal(Keys(iOld, iOlder, iSoon), Column(m_Grid, "CorrScheduleKey"));
            Set("ebScheduleDateEquals", "2020-03-10");
            Click(m_Search);
            Assert.Equal(Keys(iOld), Column(m_Grid, "CorrScheduleKey"));
            // Three days ahead matches only the schedule dated today plus three, so this check
            // depends on the current date.
            Set("rbScheduleDaysAhead", "true");
            Set("ebScheduleDaysAhead", "3");
            Click(m_Search);
            Assert.Equal(Keys(iSoon), Column(m_Grid, "CorrScheduleKey"));
            Set("rbSheduleDateBetween", "true");
            // The range includes its end date: an upper bound of 2020-03-10 still returns the
            // schedule dated that day.
            Set("srScheduleDate", "2020-01-01", "2020-03-10");
            Click(m_Search);
            Assert.Equal(Keys(iOld, iOlder), Column(m_Grid, "CorrScheduleKey"));
            // The between option is switched off here. Otherwise the January to March schedule
            // range would also exclude the upcoming row from the start date searches below.
            Set("rbSheduleDateBetween", "false");

            Set("rbStartDateEquals", "true");
            // These checks use the start date, the day after each schedule date. 2020-01-11 picks
            // the older row, four days ahead picks the upcoming one, and March 2020 picks only the
            // first row.
            Set("ebStartDateEquals", "2020-01-11");
            Click(m_Search);
            Assert.Equal(Keys(iOlder), Column(m_Grid, "CorrScheduleKey"));
            Set("rbStartDaysAhead", "true");
            Set("ebStartDaysAhead", "4");
            Click(m_Search);
            Assert.Equal(Keys(iSoon), Column(m_Grid, "CorrScheduleKey"));
            Set("rbStartDateBetween", "true");
            Set("srStartDate", "2020-03-01", "2020-03-31");
            Click(m_Search);
            Assert.Equal(Keys(iOld), Column(m_Grid, "CorrScheduleKey"));
        }

        [Fact]
        public void SetupTypeChangeNarrowsTheSearch()
        {
            AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled);
            int iReminder = AddSchedule(m_iReminder, 0, CorrespondenceStatus.Scheduled);
            Open(Schedules);
            // The change handler runs before the search, and with type 2 the search returns just
            // the reminder schedule.
            Set("ddbSetupType", "2");
            Assert.True(Click("OnSetupTypeChanged").IsSuccess);
            Click(m_Search);
            Assert.Equal(Keys(iReminder), Column(m_Grid, "CorrScheduleKey"));
        }

        [Fact]
        public void AccountPopupAnswerFillsTheBoxItWasOpenedFrom()
        {
            Open(Schedules);
            // The partial account number is passed to the account popup as its open argument. The
            // popup's answer is a selected row, and its Account.Number cell is written back into
            // the box the popup was opened from.
            Set("ebAccount", "10");
            ClickFrom("ebAccount", "OnAccountNumberCustomPopupClick");
            Assert.Equal("Welririx.Billing.AccountNumberPopupApplet", Sent<CmdOpenApplet>().Single().Moniker);
            Assert.Equal(new object[] { "10" }, Opened);
            Assert.True(Answer(GridState.OfSelectedRow(new[] { new KeyValuePair<string, string>("Account.Number", "1002") })).IsSuccess);
            Assert.Equal("1002", Text("ebAccount"));
        }

        [Fact]
        public void ChooseSetupOpensTheLookupPresetWithTypeAndName()
        {
            Open(Schedules);
            // The setup lookup opens with arguments taken from this form, including the partial
            // name, and it already lists the matching setup. Closing it leaves the name in the
            // box.
            Set("ebSetupName", "Pay%");
            Click("OnClickCorrespondenceSetup");
            Assert.Equal(new object[] { true, 1, 0, "Pay%" }, Opened);
            Assert.Equal("Pay%", Text("ebName"));
            Assert.Equal(new[] { "Payment reminder" }, Column("gdCorrespondenceSetup", "gcName"));
            Click("OnCloseCorrespondenceSetupLookup");
            Assert.Equal("Pay%", Text("ebSetupName"));
        }

        [Fact]
        public void CancelTurnsScheduledAndFailedIntoCancelled()
        {
            int iScheduled = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled);
            int iFailed = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Failed);
            int iProcessing = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Processing);
            // The failed row gets an exception text so the test can show that cancelling clears
            // it.
            Execute("UPDATE CorrSchedule SET ExceptionDesc = 'Printer down' WHERE CorrScheduleKey = @p0", iFailed);
            Open(Schedules);
            Click(m_Search);
            // A processing row is selected too, but it is left unchanged. Only the Scheduled and
            // Failed rows become Cancelled, stored as 4, and no message box is sent.
            Select(m_Grid, iScheduled, iFailed, iProcessing);
            Assert.True(Click("OnCancelCorrespondenceSchedule").IsSuccess);
            Assert.Equal(new[] { "Cancelled", "Cancelled", "Processing" }, Column(m_Grid, "gcStatus"));
            Assert.Equal(new object[] { 4L, 4L, 2L }, new[] { iScheduled, iFailed, iProcessing }.Select(Status));
            Assert.Equal("", Scalar("SELECT ExceptionDesc FROM CorrSchedule WHERE CorrScheduleKey = @p0", iFailed));
            Assert.Empty(Sent<CmdShowMessageBox>());
        }

        [Fact]
        public void CancelCountsTheRowsThatFailInAMessage()
        {
            // The first row is marked so that the trigger below aborts any update to it. Its
            // cancel then fails while the second row's cancel still goes through.
            int iLocked = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled);
            Execute("UPDATE CorrSchedule SET ExceptionDesc = 'locked' WHERE CorrScheduleKey = @p0", iLocked);
            int iLater = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled);
            Execute("CREATE TRIGGER KeepLocked BEFORE UPDATE ON CorrSchedule WHEN OLD.ExceptionDesc = 'locked' BEGIN SELECT RAISE(ABORT, 'The schedule is locked.'); END");
            Open(Schedules);
            Click(m_Search);
            Select(m_Grid, iLocked, iLater);
            Assert.False(Click("OnCancelCorrespondenceSchedule").IsSuccess);
            // The message starts with the number of failed rows, here 1, followed by a fixed text.
            Assert.Equal("1Correspondence Encountered problem during the cancelation process;", Messages);
            // The locked row keeps status 1 and still shows Scheduled, while the other row is
            // cancelled: one failure does not stop the remaining rows.
            Assert.Equal(new object[] { 1L, 4L }, new[] { iLocked, iLater }.Select(Status));
            Assert.Equal(new[] { "Scheduled", "Cancelled" }, Column(m_Grid, "gcStatus"));
        }

        [Fact]
        public void ResendWithNothingSelectedAsksForASelection()
        {
            Open(Schedules);
            Click(m_Search);
            Click("OnResendCorrespondenceScheduleClick");
            // Resend needs a selected row; without one, the click only produces this message.
            Assert.Equal("Select at least one correspondence schedule.", Messages);
        }

        [Fact]
        public void ResendAnsweredYesRecreatesTheCorrespondence()
        {
            // Answering Yes recreates the file. The old stored file is deleted, a new
            // Print_<key>.pdf is written from the print report into the setup's folder, and the
            // grid shows the new name.
            int iSchedule = AddSchedule(m_iStatement, m_iAccount1, CorrespondenceStatus.Failed);
            File.WriteAllText(m_sOut + "old.pdf", "old");
            AddCorrespondence(iSchedule, "old.pdf", m_sOut);
            Open(Schedules);
            Click(m_Search);
            Select(m_Grid, iSchedule);
            Click("OnResendCorrespondenceScheduleClick");
            Assert.Equal(CmdShowMessageBox.MessageBoxButton.YesNo, Sent<CmdShowMessageBox>().Single().Button);
            Assert.True(Answer("Yes").IsSuccess);
            Assert.False(File.Exists(m_sOut + "old.pdf"));
            Assert.StartsWith("Statement print", File.ReadAllText(m_sOut + "Print_" + iSchedule + ".pdf"));
            Assert.Equal(new[] { "Print_" + iSchedule + ".pdf" }, Column(m_Grid, "gcCorrespondence"));
        }

        [Fact]
        public void ResendAnsweredNoPutsTheSchedulesToResend()
        {
            // Answering No moves the schedule to Resend, stored as 5, and its correspondence
            // column then reads Processing.
            int iSchedule = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Cancelled);
            Open(Schedules);
            Click(m_Search);
            Select(m_Grid, iSchedule);
            Click("OnResendCorrespondenceScheduleClick");
            Assert.True(Answer("No").IsSuccess);
            Assert.Equal(5L, Status(iSchedule));
            Assert.Equal(new[] { "Resend" }, Column(m_Grid, "gcStatus"));
            Assert.Equal(new[] { "Processing" }, Column(m_Grid, "gcCorrespondence"));
        }

        [Fact]
        public void ResendFailureIsShownOnItsRowAndCountedWhileResentRowsGetTheirGridStatus()
        {
            // One schedule is deleted after the search, so it is still in the grid when it is
            // selected. Resending it fails: the row keeps Cancelled, the error text lands in that
            // row's ExceptionDesc, and the count message reuses the cancel text. The other two
            // rows show Scheduled when unsent and Failed when already sent.
            int iGone = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Cancelled);
            int iCancelled = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Cancelled);
            int iSent = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Cancelled, p_sSent: "Y");
            Open(Schedules);
            Click(m_Search);
            Execute("DELETE FROM CorrSchedule WHERE CorrScheduleKey = @p0", iGone);
            Select(m_Grid, iGone, iCancelled, iSent);
            Click("OnResendCorrespondenceScheduleClick");
            Assert.False(Answer("No").IsSuccess);
            Assert.Equal("1Correspondence Encountered problem during the cancelation process;", Messages);
            Assert.Equal(new[] { "Cancelled", "Scheduled", "Failed" }, Column(m_Grid, "gcStatus"));
            Assert.Equal(new[] { "Correspondence schedule " + iGone + " does not exist, so it cannot be resent.", "", "" }, Column(m_Grid, "ExceptionDesc"));
        }

        [Fact]
        public void CorrespondenceClickSendsTheStoredFileOrAGeneratedOne()
        {
            // Three clicks cover the download paths. A correspondence with no file generates
            // Print_<key>.pdf in the appspace folder and sends it as PDF. A stored file is sent as
            // it is. Once that stored file is deleted, a new one is generated into the setup's
            // folder.
            int iDownload = AddSchedule(m_iReminder, 0, CorrespondenceStatus.Failed);
            AddCorrespondence(iDownload, "", "");
            int iStored = AddSchedule(m_iStatement, 0, CorrespondenceStatus.Cancelled);
            File.WriteAllText(m_sOut + "stored.pdf", "stored");
            AddCorrespondence(iStored, "stored.pdf", m_sOut);
            Open(Schedules);
            Click(m_Search);

            Assert.True(Click("OnCorrespondenceClick", iDownload.ToString()).IsSuccess);
            // Single holds after each of the clicks below, so the sent commands are checked click
            // by click.
            CmdDownloadAttachment cmdDownload = Sent<CmdDownloadAttachment>().Single();
            Assert.Equal("Print_" + iDownload + ".pdf", cmdDownload.FileName);
            Assert.Equal("application/pdf", cmdDownload.ContentType);
            // The sent bytes must equal the generated file, so that file is still on disk after
            // the download.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Folder, "appspace", cmdDownload.FileName)), cmdDownload.Data);
            // The row's correspondence column is updated to the generated file name.
            Assert.Equal("Print_" + iDownload + ".pdf", Column(m_Grid, "gcCorrespondence").First());

            Click("OnCorrespondenceClick", iStored.ToString());
            Assert.Equal("stored.pdf", Sent<CmdDownloadAttachment>().Single().FileName);
            Assert.Equal(Encoding.UTF8.GetBytes("stored"), Sent<CmdDownloadAttachment>().Single().Data);

            File.Delete(m_sOut + "stored.pdf");
            Click("OnCorrespondenceClick", iStored.ToString());
            Assert.Equal("Print_" + iStored + ".pdf", Sent<CmdDownloadAttachment>().Single().FileName);
            Assert.True(File.Exists(m_sOut + "Print_" + iStored + ".pdf"));
        }

        [Fact]
        public void CorrespondenceClickSendsTheStoredFileOfAnEmbeddedReport()
        {
            // The print report here is of the CrystalEmbedded kind, and the stored file is still
            // sent instead of a generated one.
            int iSetup = AddSetup("Embedded", 1, p_iPrintReport: AddReport("Crystal statement", "CrystalEmbedded"));
            int iSchedule = AddSchedule(iSetup, 0, CorrespondenceStatus.Failed);
            File.WriteAllText(m_sOut + "crystal.pdf", "crystal");
            AddCorrespondence(iSchedule, "crystal.pdf", m_sOut);
            Open(Schedules);
            Click(m_Search);
            Assert.True(Click("OnCorrespondenceClick", iSchedule.ToString()).IsSuccess);
            Assert.Equal(Encoding.UTF8.GetBytes("crystal"), Sent<CmdDownloadAttachment>().Single().Data);
        }

        [Fact]
        public void CorrespondenceClickNeedsAReportWithAMimeType()
        {
            // A setup with no report and a report with an empty mime type each stop the download
            // with their own message. In neither case is a download command sent.
            int iNoReport = AddSchedule(AddSetup("No report", 1), 0, CorrespondenceStatus.Failed);
            int iNoMime = AddSchedule(AddSetup("No mime", 1, p_iPrintReport: AddReport("Plain", "Standard", "")), 0, CorrespondenceStatus.Failed);
            Open(Schedules);
            Click(m_Search);
            Click("OnCorrespondenceClick", iNoReport.ToString());
            Assert.Equal("This option only works with the existence of the Print or Attachment Report in Correspondence Process Setup.", Messages);
            Click("OnCorrespondenceClick", iNoMime.ToString());
            Assert.Equal("Mime Type has not been defined for the file", Messages);
            Assert.Empty(Sent<CmdDownloadAttachment>());
        }

        [Fact]
        public void EditSetupOpensTheSetupDialogOfTheSchedule()
        {
            // The edit handler gets the schedule key, and the setup dialog opens with that
            // schedule's setup key. The dialog then shows the reminder's name.
            int iSchedule = AddSchedule(m_iReminder, 0, CorrespondenceStatus.Scheduled);
            Open(Schedules);
            Assert.True(Click("OnCorrespondenceProcessSetupUpdate", iSchedule.ToString()).IsSuccess);
            Assert.Equal(new object[] { m_iReminder }, Opened);
            Assert.IsType<CorrespondenceSetupApplet>(Server.Current);
            Assert.Equal("Payment reminder", Text("ebName"));
        }

        [Fact]
        public void ClearEmptiesTheFiltersAndResetsTheDropDowns()
        {
            AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled);
            AddSchedule(m_iReminder, 0, CorrespondenceStatus.Scheduled);
            Open(Schedules);
            // Every kind of filter is filled first; the type is set through its change handler,
            // and the date range fills the From and To boxes read back below.
            Set("ddbSetupType", "2");
            Click("OnSetupTypeChanged");
            Set("ebAccount", "1001");
            Set("ddbStatus", "Failed");
            Set("srScheduleDate", "2020-01-01", "2020-12-31");
            // After clearing, the boxes are empty, the drop-downs are back at All and 0, and a
            // search returns both schedules.
            Assert.True(Click("OnClickClear").IsSuccess);
            Assert.Equal(new[] { "", "", "" }, new[] { "ebAccount", "ebSheduleDateFrom", "ebSheduleDateTo" }.Select(Text));
            Assert.Equal("All", Control<DropDownBox>("ddbStatus").SelectedValue);
            Assert.Equal("0", Control<DropDownBox>("ddbSetupType").SelectedValue);
            Click(m_Search);
            Assert.Equal(2, Column(m_Grid, "CorrScheduleKey").Count);
        }

        [Fact]
        public void PdfIsTheOnlyMimeOtherThanCsv()
        {
            Open(Schedules);
            // The handler's return value is read through Returned. Pdf gives the PDF mime type,
            // and Rtf gives the CSV type.
            Click("GetCorrespondenceMime", "Pdf");
            Assert.Equal(EMail.MimeTypes.Pdf, Returned);
            Click("GetCorrespondenceMime", "Rtf");
            Assert.Equal(EMail.MimeTypes.CSV, Returned);
        }
    }
}
