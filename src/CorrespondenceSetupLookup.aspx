<%@ Page Language="c#" Codebehind="CorrespondenceSetupLookup.aspx.cs" Inherits="Welririx.Core.Correspondence.CorrespondenceSetupLookup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<html>
<body>
<form id="Form1" method="post" runat="server">
    <wx:GroupArea id="gaCorrespondenceSetup" runat="server">
        <wx:EditBox id="ebName" runat="server" />
        <wx:DropDownBox id="ddbType" runat="server" />
    </wx:GroupArea>
    <wx:Grid id="gdCorrespondenceSetup" KeyField="CorrProcessSetupKey" runat="server">
        <wx:GridColumn id="CORRPROCCESSSETUPKEY" DataField="gcSetupKey" HeaderText="Key" runat="server" />
        <wx:GridColumn id="gcName" DataField="gcName" HeaderText="Name" runat="server" />
        <wx:GridColumn id="gcType" DataField="gcType" HeaderText="Type" runat="server" />
        <wx:GridColumn id="gcDescription" DataField="gcDescription" HeaderText="Description" runat="server" />
    </wx:Grid>
    <wx:NavigationBar id="navCorrespondenceSetup" runat="server">
        <wx:Button id="btnSearch" Text="Search" runat="server" />
        <wx:Button id="btnSelect" Text="Select" Visible="false" runat="server" />
        <wx:Button id="btnSpacer" runat="server" />
        <wx:Button id="btnClose" Text="Close" runat="server" />
    </wx:NavigationBar>
</form>
</body>
</html>
