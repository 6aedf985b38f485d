<%@ Page Language="c#" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<html>
<body>
<form id="Form1" method="post" runat="server">
    <wx:GroupArea id="gaCorrespondenceSchedule" runat="server">
        <wx:EditBox id="ebSetupName" HasPopupButton="true" runat="server" />
        <wx:DropDownBox id="ddbSetupType" runat="server" />
        <wx:EditBox id="ebAccount" HasPopupButton="true" runat="server" />
        <wx:DropDownBox id="ddbStatus" runat="server" />
        <wx:RadioButton id="rbScheduleDateEquals" GroupName="ScheduleDate" runat="server" />
        <wx:EditBox id="ebScheduleDateEquals" runat="server" />
        <wx:RadioButton id="rbScheduleDaysAhead" GroupName="ScheduleDate" runat="server" />
        <wx:EditBox id="ebScheduleDaysAhead" runat="server" />
        <wx:RadioButton id="rbSheduleDateBetween" GroupName="ScheduleDate" runat="server" />
        <wx:SearchRange id="srScheduleDate" runat="server">
            <wx:EditBox id="ebSheduleDateFrom" runat="server" />
            <wx:EditBox id="ebSheduleDateTo" runat="server" />
        </wx:SearchRange>
        <wx:RadioButton id="rbStartDateEquals" GroupName="StartDate" runat="server" />
        <wx:EditBox id="ebStartDateEquals" runat="server" />
        <wx:RadioButton id="rbStartDaysAhead" GroupName="StartDate" runat="server" />
        <wx:EditBox id="ebStartDaysAhead" runat="server" />
        <wx:RadioButton id="rbStartDateBetween" GroupName="StartDate" runat="server" />
        <wx:SearchRange id="srStartDate" runat="server">
            <wx:EditBox id="ebStartDateFrom" runat="server" />
            <wx:EditBox id="ebStartDateTo" runat="server" />
        </wx:SearchRange>
    </wx:GroupArea>
    <wx:Grid id="gdCorrespondenceSchedule" KeyField="CorrScheduleKey" runat="server">
        <wx:GridColumn id="gcScheduleKey" DataField="gcScheduleKey" HeaderText="Key" runat="server" />
        <wx:GridColumn id="gcSetupName" DataField="gcSetupName" HeaderText="Setup" runat="server" />
        <wx:GridColumn id="gcSetupTypeName" DataField="gcSetupTypeName" HeaderText="Type" runat="server" />
        <wx:GridColumn id="gcAccountNumber" DataField="gcAccountNumber" HeaderText="Account" runat="server" />
        <wx:GridColumn id="gcStatus" DataField="gcStatus" HeaderText="Status" runat="server" />
        <wx:GridColumn id="gcCorrespondence" DataField="gcCorrespondence" HeaderText="Correspondence" runat="server" />
        <wx:GridColumn id="gcException" DataField="ExceptionDesc" HeaderText="Exception" runat="server" />
    </wx:Grid>
    <wx:NavigationBar id="navBar" runat="server">
        <wx:Button id="btnSearch" Text="Search" runat="server" />
        <wx:Button id="btnClear" Text="Clear" runat="server" />
        <wx:Button id="btnCancel" Text="Cancel Schedule" runat="server" />
        <wx:Button id="btnResend" Text="Resend" runat="server" />
    </wx:NavigationBar>
</form>
</body>
</html>
