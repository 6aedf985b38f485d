/*
 * Drives the correspondence setup dialog. Each test opens it for a stored setup or a new one,
 * fills the form, answers the lookups it opens and saves. It then checks controls, sent commands
 * and rows in CorrProcessSetup. Stored reads one column of one setup row straight from the table,
 * so saves are checked against the database rather than against the form.
 */
using System.Data;
using System.IO;
using System.Linq;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.Core.Correspondence.Tests
{
    public class SetupDialogTests : AppletTest
    {
        private const string m_Save = "OnSaveCorrespondenceProcessSetup";

        /// <summary>
        /// The column name is put into the SQL text, while the key is a parameter, so callers pass
        /// fixed column names.
        /// </summary>
        private static object Stored(string p_sColumn, int p_iKey)
        {
            return Scalar("SELECT " + p_sColumn + " FROM CorrProcessSetup WHERE CorrProcessSetupKey = @p0", p_iKey);
        }

        [Fact]
        public void OpenExistingShowsTheStoredSetupWithSaveDisabled()
        {
            int iPrint = AddReport("Statement print");
            // The row is inserted directly so that ViewReport can hold 99, a key no report was
            // added for; the dialog shows it as an invalid report.
            int iKey = Insert("INSERT INTO CorrProcessSetup (Name, SetupType, Delivery, SavedInFileSystem, FilePath, PrintReport, ViewReport) "
                + "VALUES ('Monthly', 1, 2, 1, @p0, @p1, 99)", Folder, iPrint);
            // The third open argument disables saving. The modal title shows the dialog was sent
            // as its own window.
            Assert.True(Open(Dialog, iKey, true).IsSuccess);
            Assert.Equal("Correspondence Setup", Sent<CmdOpenModalWindow>().Single().Title);
            Assert.Equal("Monthly", Text("ebName"));
            Assert.Equal("1", Control<DropDownBox>("ddbType").SelectedValue);
            Assert.Equal(3, Control<DropDownBox>("ddbType").Items.Count);
            Assert.Equal("Welririx.Billing.BillStatementCorrespondence", Text("ebMoniker"));
            Assert.Equal("Statement print", Text("ebPrint"));
            Assert.Equal("! Invalid Report !", Text("ebView"));
            Assert.Equal("", Text("ebSubject"));
            Assert.Equal(Folder, Text("ebFilePath"));
            // The setup saves in the file system, so the path box is visible and required, while
            // the subject box stays hidden.
            Assert.True(Control<EditBox>("ebFilePath").Visible && Required("ebFilePath"));
            Assert.False(Control<EditBox>("ebSubject").Visible);
            Assert.False(Control<Button>("btnSave").Enabled);
        }

        [Fact]
        public void SaveAddsWhatTheFormHoldsAndReturnsKeyAndName()
        {
            int iPrint = AddReport("Statement print");
            Open(Dialog);
            Assert.False(Control<EditBox>("ebFilePath").Visible);
            Set("ebName", "Monthly");
            Set("ebDescription", "All accounts");
            Set("ddbType", "2");
            Set("ddbCorrDelivery", "2");
            Set("chkCorrespondenceSavedOnFileSystem", "true");
            // The path box appears after the select handler runs; setting the check box does not
            // show it.
            Click("OnSelectSavedInFileSystem");
            Set("ebFilePath", Folder);
            // The report lookup is opened from the print box and answered with a report key, which
            // fills that box.
            ClickFrom("ebPrint", "OnClickCorrespondenceReportLookup");
            Answer(iPrint.ToString());
            Assert.True(Click(m_Save).IsSuccess);
            DataTable dtSetup;
            DataProvider.Default.Select("SELECT CorrProcessSetupKey, Name, Descript, SetupType, Delivery, SavedInFileSystem, FilePath, PrintReport FROM CorrProcessSetup", out dtSetup);
            object[] stored = dtSetup.Rows.Cast<DataRow>().Single().ItemArray;
            // Integer columns come back as long. The new key is whatever the database assigned, so
            // it is taken from the row itself.
            Assert.Equal(new object[] { stored[0], "Monthly", "All accounts", 2L, 2L, 1L, Folder, (long)iPrint }, stored);
            // Saving a new setup closes the dialog and returns the new key and the name.
            Assert.Equal(new object[] { Converter.CastToInt(stored[0]), "Monthly" }, Closed);
        }

        [Fact]
        public void SaveUpdatesASetupWithAKeyAboveOne()
        {
            // An existing key makes Save update that row rather than add one, so the row count
            // stays 1.
            int iKey = AddSetup("Monthly", 1);
            Open(Dialog, iKey);
            Set("ebName", "Quarterly");
            Click(m_Save);
            Assert.Equal("Quarterly", Stored("Name", iKey));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM CorrProcessSetup"));
        }

        [Fact]
        public void SaveWithMissingFolderOrEmptyRequiredFieldSavesNothing()
        {
            Open(Dialog);
            Set("ebName", "Monthly");
            Set("chkCorrespondenceSavedOnFileSystem", "true");
            Click("OnSelectSavedInFileSystem");
            // A folder that does not exist fails validation on the path box. The click still
            // succeeds, and the dialog stays open with nothing stored.
            Set("ebFilePath", Path.Combine(Folder, "missing"));
            Assert.True(Click(m_Save).IsSuccess);
            CmdSetValidationMsg cmdMessage = Sent<CmdSetValidationMsg>().Single();
            Assert.Equal("ebFilePath", cmdMessage.Control);
            Assert.Equal("The specified output file path is not found.", cmdMessage.Message);

            // With a valid folder but an empty name, the validation message moves to the name box.
            Set("ebName", "");
            Set("ebFilePath", Folder);
            Click(m_Save);
            Assert.Equal("ebName", Sent<CmdSetValidationMsg>().Single().Control);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM CorrProcessSetup"));
            Assert.IsType<CorrespondenceSetupApplet>(Server.Current);
        }

        [Fact]
        public void CloseReturnsTheKeyOfAnExistingSetupUnlessSavingIsDisabled()
        {
            // Closing returns the key only for an existing setup opened with saving enabled. With
            // saving disabled, or for a new setup, nothing is returned.
            int iKey = AddSetup("Monthly", 1);
            Open(Dialog, iKey);
            Click("OnCloseCorrespondenceProcessSetup");
            Assert.Equal(new object[] { iKey }, Closed);
            Open(Dialog, iKey, true);
            Click("OnCloseCorrespondenceProcessSetup");
            Assert.Empty(Closed);
            Open(Dialog);
            Click("OnCloseCorrespondenceProcessSetup");
            Assert.Empty(Closed);
        }

        [Fact]
        public void ReportLookupFillsTheClickedBoxAndACancelChangesNothing()
        {
            int iMail = AddReport("Statement mail");
            int iKey = AddSetup("Monthly", 1);
            Open(Dialog, iKey);
            // The lookup opens with the box's current report key: 0 while empty, then the key just
            // chosen. An empty answer, as from a cancel, leaves the box alone, and Save stores the
            // chosen key as SubjectReport.
            ClickFrom("ebSubject", "OnClickCorrespondenceReportLookup");
            Assert.Equal(new object[] { 0 }, Opened);
            Answer(iMail.ToString());
            Assert.Equal("Statement mail", Text("ebSubject"));
            ClickFrom("ebSubject", "OnClickCorrespondenceReportLookup");
            Assert.Equal(new object[] { iMail }, Opened);
            Answer();
            Assert.Equal("Statement mail", Text("ebSubject"));
            Click(m_Save);
            Assert.Equal((long)iMail, Stored("SubjectReport", iKey));
        }

        [Fact]
        public void RemoveReportClearsTheBoxAndTheKey()
        {
            int iKey = AddSetup("Monthly", 1, p_iPrintReport: AddReport("Statement print"));
            Open(Dialog, iKey);
            // Remove is clicked from the label next to the print report. It empties that box, and
            // Save then stores 0 as the key.
            ClickFrom("lblRemovePrint", "OnClickRemoveReport");
            Assert.Equal("", Text("ebPrint"));
            Click(m_Save);
            Assert.Equal(0L, Stored("PrintReport", iKey));
        }

        [Fact]
        public void SavedInFileSystemShowsThePathOrClearsAndHidesIt()
        {
            Open(Dialog);
            // Selecting, deselecting and the file path handler each set the path box's visibility
            // and its required state; deselecting also empties the box.
            Set("chkCorrespondenceSavedOnFileSystem", "true");
            Click("OnSelectSavedInFileSystem");
            Assert.True(Control<EditBox>("ebFilePath").Visible && Required("ebFilePath"));
            Set("ebFilePath", Folder);
            Click("OnDeSelectSavedInFileSystem");
            Assert.Equal("", Text("ebFilePath"));
            Assert.False(Control<EditBox>("ebFilePath").Visible || Required("ebFilePath"));
            Click("OnSelectCorrespondenceFilePath");
            Assert.True(Control<EditBox>("ebFilePath").Visible && Required("ebFilePath"));
        }

        [Fact]
        public void BrowseForFolderFillsThePathAndACancelKeepsIt()
        {
            Open(Dialog);
            Click("OnSelectSavedInFileSystem");
            // The folder browser opens with the current path. Its answer replaces the path, and an
            // empty answer keeps it.
            Set("ebFilePath", "/start");
            Click("OnClickFilePath");
            Assert.Equal(new object[] { "/start" }, Opened);
            Answer(Folder);
            Assert.Equal(Folder, Text("ebFilePath"));
            Click("OnClickFilePath");
            Answer();
            Assert.Equal(Folder, Text("ebFilePath"));
        }

        [Fact]
        public void ContactPreferenceHidesDeliveryAndStoresNone()
        {
            int iKey = AddSetup("Monthly", 1, p_iDelivery: 2);
            Open(Dialog, iKey);
            // Using the contact preference hides the delivery drop-down and the attachment option
            // but shows the subject box; deselecting reverses this. Saving with the preference on
            // stores Delivery as 0, although the setup had 2.
            Set("chkUseContactPreference", "true");
            Click("OnSelectUseContactPreference");
            Assert.False(Control<DropDownBox>("ddbCorrDelivery").Visible || Control<CheckBox>("chkContentAsAttachment").Visible);
            Assert.True(Control<EditBox>("ebSubject").Visible);
            Assert.True(Click("OnDeSelectUseContactPreference").IsSuccess);
            Assert.True(Control<DropDownBox>("ddbCorrDelivery").Visible);
            Assert.False(Control<EditBox>("ebSubject").Visible);
            Click("OnSelectUseContactPreference");
            Click(m_Save);
            Assert.Equal(0L, Stored("Delivery", iKey));
            Assert.Equal(1L, Stored("UseContactPreference", iKey));
        }

        [Fact]
        public void DeliveryToAFileHidesMessageFieldsAndClearsTheirReports()
        {
            int iReport = AddReport("Statement");
            // All three report columns hold the same report, so the test can show which columns
            // are cleared and which are kept.
            int iKey = Insert("INSERT INTO CorrProcessSetup (Name, SetupType, Delivery, SubjectReport, BodyReport, PrintReport) VALUES ('Monthly', 1, 1, @p0, @p0, @p0)", iReport);
            Open(Dialog, iKey);
            // Delivery 3 hides the subject, attachment, body and content-as-attachment controls,
            // and switching back to 1 shows them again. After the save, the subject and body
            // report keys are 0 while the print report is kept.
            Set("ddbCorrDelivery", "3");
            Click("OnDeliveryMethodChanged");
            Assert.DoesNotContain(new[] { "ebSubject", "ebAttachment", "ebBody", "chkContentAsAttachment" }, c => Control<System.Web.UI.Control>(c).Visible);
            Set("ddbCorrDelivery", "1");
            Click("OnDeliveryMethodChanged");
            Assert.True(new[] { "ebSubject", "ebAttachment", "ebBody", "chkContentAsAttachment" }.All(c => Control<System.Web.UI.Control>(c).Visible));
            Click(m_Save);
            Assert.Equal(new object[] { 0L, 0L, (long)iReport }, new[] { "SubjectReport", "BodyReport", "PrintReport" }.Select(c => Stored(c, iKey)));
        }

        [Fact]
        public void SetupTypeChangeShowsTheTypesMoniker()
        {
            Open(Dialog);
            // Each setup type has its own moniker, which the change handler puts in the moniker
            // box.
            Set("ddbType", "3");
            Assert.True(Click("OnSetupTypeChanged").IsSuccess);
            Assert.Equal("Welririx.Service.ServiceOrderCorrespondence", Text("ebMoniker"));
        }

        [Fact]
        public void BusinessObjectPropertiesNeedAKnownComponent()
        {
            Open(Dialog);
            // With no component set, an information box is shown. An unknown component name gives
            // an error message, and a known one opens the property binding applet with a title and
            // the component name.
            Click("OnPopupComponentId");
            Assert.Equal(CmdShowMessageBox.MessageBoxType.Information, Sent<CmdShowMessageBox>().Single().Type);
            Set("ebObjectComponent", "Welririx.Nothing");
            Click("OnPopupComponentId");
            Assert.Equal("'Welririx.Nothing' is not a known business object component.", Messages);
            Set("ebObjectComponent", "Welririx.Billing.Account");
            Click("OnPopupComponentId");
            Assert.Equal("Welririx.Content.Editor.BindEditorApplet", Sent<CmdOpenApplet>().Single().Moniker);
            Assert.Equal(new object[] { "Select Properties", "Welririx.Billing.Account" }, Opened.Take(2));
        }

        [Fact]
        public void UpdateBindAndTypeStoresTheBindingWithoutSearchItem()
        {
            Open(Dialog);
            // A type of a single space is refused with an information result and leaves the box
            // empty. With String, the binding is stored with the SearchItem segment removed, as
            // Account.Email.
            Result res = Click("UpdateBindAndType", "ebEmailComponent", "p", "Account.SearchItem.Email", "m", "t", "a", "b", " ");
            Assert.Equal(ResultSeverity.Information, res.Severity);
            Assert.Equal("", Text("ebEmailComponent"));
            Click("UpdateBindAndType", "ebEmailComponent", "p", "Account.SearchItem.Email", "m", "t", "a", "b", "String");
            Assert.Equal("Account.Email", Text("ebEmailComponent"));
        }

        [Fact]
        public void CatalogPopupAnswerPutsTheFirstAttachmentsCatalog()
        {
            // An attachment with a catalog id is added first. The catalog popup's answer then
            // fills the catalog box.
            Insert("INSERT INTO Attachment (AttachmentID, CatalogID) VALUES (7, 'CAT-A')");
            Open(Dialog);
            Click("OnCatalogPopupRule");
            Assert.Equal("Welririx.Core.Attachments.ExistingCatalogsPopupApplet", Sent<CmdOpenApplet>().Single().Moniker);
            Assert.True(Answer("CAT-A").IsSuccess);
            Assert.Equal("CAT-A", Text("ebAttachmentCatalog"));
        }
    }
}
