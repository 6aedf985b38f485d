/*
 * Tests the correspondence setup lookup applet through the AppletTest harness: opening it as a tab
 * or as a modal window, filtering the grid by name and type, clearing, adding, editing and
 * deleting setups, returning a chosen key to the schedule applet that opened it, and sending a
 * generated print file. Each test fills controls with Set, fires handlers with Click, and checks
 * the grid through Column, the commands through Sent, and the active applet through
 * Server.Current. Adding or editing a setup passes control to the setup dialog applet, and saving
 * it comes back to the lookup, whose grid is reloaded.
 */
using System.IO;
using System.Linq;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Core.Correspondence.Tests
{
    public class SetupLookupTests : AppletTest
    {
        /// <summary>
        /// Keys of the two setups that the constructor adds. Several tests compare them with grid
        /// keys or pass them to row selection.
        /// </summary>
        private readonly int m_iStatement;
        private readonly int m_iReminder;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with these two setups,
        /// which have types 1 and 2.
        /// </summary>
        public SetupLookupTests()
        {
            m_iStatement = AddSetup("Monthly statement", 1);
            m_iReminder = AddSetup("Payment reminder", 2);
        }

        [Fact]
        public void OpenInTabListsTypesAndSetups()
        {
            Assert.True(Open(Lookup).IsSuccess);
            Assert.Equal("Correspondence Setup Lookup", Sent<CmdSetTabTitle>().Single().Title);
            Assert.Equal(new[] { "0=All", "1=Bill Statement", "2=Payment Reminder", "3=Service Order Notice" },
                Control<DropDownBox>("ddbType").Items.Select(i => i.Value + "=" + i.Text));
            Assert.False(Control<Button>("btnSelect").Visible);
            // Rows come back in the order the setups were added, and each description column holds
            // the setup name followed by " text".
            Assert.Equal(new[] { m_iStatement.ToString(), m_iReminder.ToString() }, Column("gdCorrespondenceSetup", "gcSetupKey"));
            Assert.Equal(new[] { "Monthly statement", "Payment reminder" }, Column("gdCorrespondenceSetup", "gcName"));
            Assert.Equal(new[] { "Bill Statement", "Payment Reminder" }, Column("gdCorrespondenceSetup", "gcType"));
            Assert.Equal(new[] { "Monthly statement text", "Payment reminder text" }, Column("gdCorrespondenceSetup", "gcDescription"));
        }

        [Fact]
        public void OpenModalWithTypeAndNameShowsSelectButtonAndPresets()
        {
            Assert.True(Open(Lookup, true, 1, 0, "Pay%").IsSuccess);
            Assert.Equal("Correspondence Setup Lookup", Sent<CmdOpenModalWindow>().Single().Title);
            Assert.True(Control<Button>("btnSelect").Visible);
            Assert.Equal("Pay%", Text("ebName"));
            Assert.Equal("0", Control<DropDownBox>("ddbType").SelectedValue);
            Assert.Equal(new[] { "Payment reminder" }, Column("gdCorrespondenceSetup", "gcName"));
        }

        [Fact]
        public void SearchByWildcardNameAndBlankNameFindsAll()
        {
            Open(Lookup);
            // The % signs are wildcards, so "%state%" matches only "Monthly statement". A name of
            // only spaces then acts as no filter.
            Set("ebName", "%state%");
            Assert.True(Click("OnSearchCorrespondenceSetups").IsSuccess);
            Assert.Equal(new[] { "Monthly statement" }, Column("gdCorrespondenceSetup", "gcName"));
            Set("ebName", "   ");
            Click("OnSearchCorrespondenceSetups");
            Assert.Equal(2, Column("gdCorrespondenceSetup", "gcName").Count);
        }

        [Fact]
        public void TypeChangeIsKeptForLaterSearchesAndZeroIsAll()
        {
            Open(Lookup);
            Set("ddbType", "2");
            // Changing the drop-down alone does not reload the grid. The OnSetupTypeChanged
            // handler does, and later name searches keep that type, while 0 means all types.
            Click("OnSetupTypeChanged");
            Assert.Equal(new[] { "Payment reminder" }, Column("gdCorrespondenceSetup", "gcName"));
            Click("OnSearchCorrespondenceSetups");
            Assert.Equal(new[] { "Payment reminder" }, Column("gdCorrespondenceSetup", "gcName"));
            Set("ddbType", "0");
            Click("OnSetupTypeChanged");
            Assert.Equal(2, Column("gdCorrespondenceSetup", "gcName").Count);
        }

        [Fact]
        public void ClearEmptiesBoxesAndResetsType()
        {
            Open(Lookup);
            Set("ddbType", "2");
            Click("OnSetupTypeChanged");
            Set("ebName", "%month%");
            // Clearing empties the name, sets the type back to 0, and drops the stored type
            // filter, so the next search finds both setups.
            Assert.True(Click("OnClickClear").IsSuccess);
            Assert.Equal("", Text("ebName"));
            Assert.Equal("0", Control<DropDownBox>("ddbType").SelectedValue);
            Click("OnSearchCorrespondenceSetups");
            Assert.Equal(2, Column("gdCorrespondenceSetup", "gcName").Count);
        }

        [Fact]
        public void AddOpensDialogAndGridShowsNewSetup()
        {
            Open(Lookup);
            Click("OnAddCorrespondenceSetup");
            // Add makes the setup dialog the current applet. Saving returns to the lookup with the
            // new row last and its type shown as text.
            Assert.IsType<CorrespondenceSetupApplet>(Server.Current);
            Set("ebName", "Service notice");
            Set("ddbType", "3");
            Assert.True(Click("OnSaveCorrespondenceProcessSetup").IsSuccess);
            Assert.IsType<CorrespondenceSetupLookupApplet>(Server.Current);
            Assert.Equal(new[] { "Monthly statement", "Payment reminder", "Service notice" }, Column("gdCorrespondenceSetup", "gcName"));
            Assert.Equal("Service Order Notice", Column("gdCorrespondenceSetup", "gcType").Last());
        }

        [Fact]
        public void EditOpensDialogOnTheSetupAndGridShowsChange()
        {
            Open(Lookup);
            Click("OnEditCorrespondenceSetup", m_iReminder.ToString());
            Assert.Equal("Payment reminder", Text("ebName"));
            Set("ebName", "Final reminder");
            Click("OnSaveCorrespondenceProcessSetup");
            Assert.Equal(new[] { "Monthly statement", "Final reminder" }, Column("gdCorrespondenceSetup", "gcName"));
            // The count stays at 2, which shows that saving the edited setup updates its row
            // rather than adding one.
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM CorrProcessSetup"));
        }

        [Fact]
        public void DeleteRemovesUnusedSetupAndKeepsOneThatASchedulesUses()
        {
            // A scheduled correspondence now uses the statement setup, so it cannot be deleted,
            // while the reminder setup is free to go.
            AddSchedule(m_iStatement, 0, CorrespondenceStatus.Scheduled);
            Open(Lookup);
            Assert.True(Server.SelectRows("gdCorrespondenceSetup", true, new[] { m_iReminder.ToString() }).IsSuccess);
            Assert.True(Click("OnDeleteCorrespondenceSetup").IsSuccess);
            Assert.Equal(new[] { "Monthly statement" }, Column("gdCorrespondenceSetup", "gcName"));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM CorrProcessSetup WHERE CorrProcessSetupKey = @p0", m_iReminder));

            Server.SelectRows("gdCorrespondenceSetup", true, new[] { m_iStatement.ToString() });
            Assert.True(Click("OnDeleteCorrespondenceSetup").IsSuccess);
            // The refused delete still reports success; only the message and the unchanged grid
            // show that nothing was removed.
            Assert.Equal("This correspondence setup cannot be deleted: correspondence schedules use it.", Messages);
            Assert.Equal(new[] { "Monthly statement" }, Column("gdCorrespondenceSetup", "gcName"));
        }

        [Fact]
        public void DoubleClickInModalLookupReturnsTheSelectedKeyToTheOpener()
        {
            Open(Schedules);
            Set("ebSetupName", "Payment reminder");
            Click("OnClickCorrespondenceSetup");
            // Opened records the arguments the schedule applet passed when it opened the lookup
            // modally: the modal flag, the key of the named setup, 0, and the name.
            Assert.Equal(new object[] { true, m_iReminder, 0, "Payment reminder" }, Opened);
            Select("gdCorrespondenceSetup", m_iStatement);
            Assert.True(Click("OnDblClickInCorrespondenceSetupGrid").IsSuccess);
            // A double-click in modal mode closes the lookup and returns only the selected key.
            // The opener then shows that setup's name.
            Assert.Equal(new object[] { m_iStatement }, Closed);
            Assert.IsType<LookupCorrespondenceScheduleApplet>(Server.Current);
            Assert.Equal("Monthly statement", Text("ebSetupName"));
        }

        [Fact]
        public void DoubleClickInTabDoesNothing()
        {
            Open(Lookup);
            Select("gdCorrespondenceSetup", m_iStatement);
            Click("OnDblClickInCorrespondenceSetupGrid");
            // In tab mode a double-click sends no close command and the lookup stays current.
            Assert.Empty(Sent<CmdCloseModalView>());
            Assert.IsType<CorrespondenceSetupLookupApplet>(Server.Current);
        }

        [Fact]
        public void CloseClosesTheModalLookup()
        {
            Open(Lookup, true);
            Assert.True(Click("OnCloseCorrespondenceSetupLookup").IsSuccess);
            // Closing without a selection returns no values and leaves no current applet.
            Assert.Empty(Closed);
            Assert.Null(Server.Current);
        }

        [Fact]
        public void GenerateImageSendsTheFileOfSchedule1234OrSaysThereIsNone()
        {
            Open(Lookup);
            // With nothing selected, the handler looks for schedule 1234, so it first reports that
            // the schedule is missing. Once a schedule with that key uses a setup that has a print
            // report, it sends the file.
            Click("OnClickGenerateImage");
            Assert.Equal("There is no correspondence schedule 1234.", Messages);

            int iSetup = AddSetup("Image", 1, p_iPrintReport: AddReport("Statement print"));
            Insert("INSERT INTO CorrSchedule (CorrScheduleKey, CorrProcessSetupKey) VALUES (@p0, @p1)", 1234, iSetup);
            Assert.True(Click("OnClickGenerateImage").IsSuccess);
            CmdDownloadAttachment cmdDownload = Sent<CmdDownloadAttachment>().Single();
            Assert.Equal("Print_1234.pdf", cmdDownload.FileName);
            Assert.Equal("application/pdf", cmdDownload.ContentType);
            // The bytes sent must equal the file Print_1234.pdf under the appspace folder of the
            // test folder.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Folder, "appspace", "Print_1234.pdf")), cmdDownload.Data);
        }
    }
}
