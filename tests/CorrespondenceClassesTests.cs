/*
 * Checks the correspondence data classes and utility directly, without opening an applet. It
 * covers loading by a key that has no row, the configured setup types with their names and
 * monikers, and recreating the file of a failed schedule. Each test relies on the base class for
 * the database, the working folder and the setup, report and schedule inserts.
 */
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Welririx.Core.Correspondence.Tests
{
    public class CorrespondenceClassesTests : AppletTest
    {
        [Fact]
        public void LoadByKeyOfAMissingKeySucceedsWithNoDataFound()
        {
            // Nothing is inserted first, so key 42 has no row. The load must still report success,
            // flagged as no data found, and leave the object unloaded.
            CorrespondenceProcessSetup objSetup = new CorrespondenceProcessSetup { CorrespondenceProcessSetupKey = 42 };
            Result res = objSetup.LoadByKey();
            Assert.True(res.IsSuccess && res.IsNoDataFound);
            Assert.False(objSetup.IsLoaded);
            CorrespondenceSchedule objSchedule = new CorrespondenceSchedule { CorrespondenceScheduleKey = 42 };
            res = objSchedule.LoadByKey();
            Assert.True(res.IsSuccess && res.IsNoDataFound);
            Assert.False(objSchedule.IsLoaded);
        }

        [Fact]
        public void SetupTypesAreTheProcessesOfTheConfiguration()
        {
            DataTable dtTypes = null;
            // The types table comes back through the ref argument. The ids 1, 2 and 3 in that
            // order show the configuration holds exactly these three processes.
            Assert.True(CorrespondenceUtility.GetCorrespondenceProcessSetupTypes(ref dtTypes).IsSuccess);
            Assert.Equal(new object[] { 1, 2, 3 }, dtTypes.Rows.Cast<DataRow>().Select(r => r["TypeId"]));
            string sName = null, sMoniker = null;
            Assert.True(CorrespondenceUtility.GetCorrespondenceProcessSetupTypeName(2, ref sName).IsSuccess);
            Assert.True(CorrespondenceUtility.GetCorrespondenceProcessSetupTypeMoniker(2, ref sMoniker).IsSuccess);
            Assert.Equal("Payment Reminder", sName);
            Assert.Equal("Welririx.Billing.PaymentReminderCorrespondence", sMoniker);
            // The unknown type id 9 gives no data found and sets the name to an empty string
            // rather than leaving it null. A setup of that type has no type object.
            Assert.True(CorrespondenceUtility.GetCorrespondenceProcessSetupTypeName(9, ref sName).IsNoDataFound);
            Assert.Equal("", sName);
            Assert.Null(new CorrespondenceProcessSetup { CorrespondenceSetupType = 9 }.CorrespondenceProcessSetupType);
        }

        [Fact]
        public void RecreateUsesTheAttachmentReportWithoutAPrintReportAndFailsWithNeither()
        {
            // The setup has only an attachment report, so recreation falls back to it. The file is
            // written into the appspace folder as Attachment_<key>.rtf, and that folder, with a
            // trailing separator, is stored as FilePath.
            int iSetup = AddSetup("Reminder", 2, p_iAttachmentReport: AddReport("Reminder letter", "Standard", "Rtf"));
            int iSchedule = AddSchedule(iSetup, 0, CorrespondenceStatus.Failed);
            Assert.True(CorrespondenceUtility.DeleteRecreateCorrespondence(iSchedule).IsSuccess);
            string sFile = Path.Combine(Folder, "appspace", "Attachment_" + iSchedule + ".rtf");
            Assert.StartsWith("Reminder letter", File.ReadAllText(sFile));
            Assert.Equal(Path.GetDirectoryName(sFile) + Path.DirectorySeparatorChar,
                Scalar("SELECT FilePath FROM Correspondence WHERE CorrScheduleKey = @p0", iSchedule));

            // With neither a print nor an attachment report, recreation fails with a message that
            // names the schedule key.
            int iBare = AddSchedule(AddSetup("Bare", 1), 0, CorrespondenceStatus.Failed);
            Result res = CorrespondenceUtility.DeleteRecreateCorrespondence(iBare);
            Assert.False(res.IsSuccess);
            Assert.Equal("The setup of correspondence schedule " + iBare + " has no print or attachment report.", res.Description);
        }
    }
}
