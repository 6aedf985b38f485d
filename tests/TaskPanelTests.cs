/*
 * Tests the correspondence run task panel, which maps a stored XML condition onto the
 * cbStopOnError and cbStopOnPresortFailure check boxes and reads them back. GetCondition returns
 * the condition through OutValues, OnValidate writes it into TaskConfig, and TaskConfig can also
 * be read and set directly as XML.
 */
using System.Linq;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Core.Correspondence.Tests
{
    public class TaskPanelTests : AppletTest
    {
        /// <summary>
        /// The two flags hold opposite values, so each check box shows that it took its own
        /// element.
        /// </summary>
        private const string m_Stored = "<CorrespondenceRunTaskCondition><StopOnError>false</StopOnError>"
            + "<StopOnPresortFailure>true</StopOnPresortFailure></CorrespondenceRunTaskCondition>";

        [Fact]
        public void ShowSetsTheCheckBoxesFromTheStoredCondition()
        {
            Assert.True(Open(TaskPanel, 7, "task7", m_Stored).IsSuccess);
            Assert.False(Control<CheckBox>("cbStopOnError").Checked);
            Assert.True(Control<CheckBox>("cbStopOnPresortFailure").Checked);
            // The last value sent to the browser is the presort box, and its control name carries
            // the TaskManagerCorrespondence$ prefix.
            Assert.Equal("TaskManagerCorrespondence$cbStopOnPresortFailure", Sent<CmdSetControlValue>().Last().Control);
        }

        [Fact]
        public void GetConditionAndValidateReadTheCheckBoxes()
        {
            Open(TaskPanel, 7, "task7", "");
            Set("cbStopOnError", "true");
            Assert.True(Click("GetCondition", "1").IsSuccess);
            CorrespondenceRunTaskCondition objCondition = (CorrespondenceRunTaskCondition)OutValues.Single();
            Assert.True(objCondition.StopOnError);
            Assert.False(objCondition.StopOnPresortFailure);
            Set("cbStopOnPresortFailure", "true");
            Assert.True(Click("OnValidate").IsSuccess);
            // OnValidate serialises the current check boxes into TaskConfig, so the box ticked
            // after GetCondition shows up there.
            Assert.Contains("<StopOnPresortFailure>true</StopOnPresortFailure>", ((ICalendarBasedTaskApplet)Server.Current).TaskConfig);
        }

        [Fact]
        public void TaskConfigIsTheConditionAsXml()
        {
            // Opened without a stored condition, TaskConfig still holds XML with StopOnError
            // false. Setting it replaces the condition that it reads back.
            Open(TaskPanel);
            ICalendarBasedTaskApplet objTask = (ICalendarBasedTaskApplet)Server.Current;
            Assert.Contains("<StopOnError>false</StopOnError>", objTask.TaskConfig);
            objTask.TaskConfig = m_Stored.Replace("<StopOnError>false", "<StopOnError>true");
            Assert.Contains("<StopOnError>true</StopOnError>", objTask.TaskConfig);
            Assert.Equal("TaskManagerCorrespondence.ascx", objTask.TaskConfigPageName);
        }

        [Fact]
        public void AMissingCheckBoxFailsAndGivesNoCondition()
        {
            Open(TaskPanel, 7, "task7", m_Stored);
            System.Web.UI.Control cbStopOnError = Server.Current.Page.FindById("cbStopOnError");
            // With the box removed from the page, GetCondition returns an Exception result that
            // names the missing component, and its single out value is null.
            cbStopOnError.Parent.Controls.Remove(cbStopOnError);
            Result res = Click("GetCondition", "1");
            Assert.Equal(ResultSeverity.Exception, res.Severity);
            Assert.Equal("Null Component objStopOnError in GetControlvalues().", res.Description);
            Assert.Null(OutValues.Single());
        }
    }
}
