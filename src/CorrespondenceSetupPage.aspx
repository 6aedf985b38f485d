<%@ Page Language="c#" Codebehind="CorrespondenceSetup.aspx.cs" Inherits="Welririx.Core.Correspondence.CorrespondenceSetupPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<html>
<body>
<form id="Form1" method="post" runat="server">
    <wx:GroupArea id="gaCorrespondenceSetup" runat="server">
        <wx:EditBox id="ebName" Bind="CorrespondenceProcessSetup.Name" Required="true" runat="server" />
        <wx:EditBox id="ebDescription" Bind="CorrespondenceProcessSetup.Description" runat="server" />
        <wx:DropDownBox id="ddbType" Bind="CorrespondenceProcessSetup.CorrespondenceSetupType" Required="true" runat="server" />
        <wx:EditBox id="ebMoniker" Enabled="false" runat="server" />
        <wx:CheckBox id="chkUseContactPreference" Bind="CorrespondenceProcessSetup.UseContactPreference" runat="server" />
        <wx:DropDownBox id="ddbCorrDelivery" Bind="CorrespondenceProcessSetup.CorrespondenceDelivery" runat="server">
            <wx:DropDownItem Text="E-mail" Value="1" />
            <wx:DropDownItem Text="Save to file system" Value="2" />
            <wx:DropDownItem Text="Save to application space" Value="3" />
        </wx:DropDownBox>
        <wx:CheckBox id="chkContentAsAttachment" Bind="CorrespondenceProcessSetup.ContentAsAttachment" runat="server" />
        <wx:CheckBox id="chkCorrespondenceSavedOnFileSystem" Bind="CorrespondenceProcessSetup.IsSavedInFileSystem" runat="server" />
        <wx:EditBox id="ebFilePath" Bind="CorrespondenceProcessSetup.CorrespondenceFilePath" HasPopupButton="true" runat="server" />
        <wx:EditBox id="ebSubject" HasPopupButton="true" runat="server" />
        <wx:Label id="lblRemoveSubject" Text="Remove" runat="server" />
        <wx:EditBox id="ebAttachment" HasPopupButton="true" runat="server" />
        <wx:Label id="lblRemoveAttachment" Text="Remove" runat="server" />
        <wx:EditBox id="ebBody" HasPopupButton="true" runat="server" />
        <wx:Label id="lblRemoveBody" Text="Remove" runat="server" />
        <wx:EditBox id="ebPrint" HasPopupButton="true" runat="server" />
        <wx:Label id="lblRemovePrint" Text="Remove" runat="server" />
        <wx:EditBox id="ebView" HasPopupButton="true" runat="server" />
        <wx:Label id="lblRemoveView" Text="Remove" runat="server" />
        <wx:EditBox id="ebObjectComponent" Bind="CorrespondenceProcessSetup.ObjectComponent" HasPopupButton="true" runat="server" />
        <wx:EditBox id="ebEmailComponent" Bind="CorrespondenceProcessSetup.EmailComponent" runat="server" />
        <wx:EditBox id="ebAttachmentCatalog" Bind="CorrespondenceProcessSetup.AttachmentCatalog" HasPopupButton="true" runat="server" />
    </wx:GroupArea>
    <wx:NavigationBar id="navBar" runat="server">
        <wx:Button id="btnSave" Text="Save" runat="server" />
        <wx:Button id="btnSpacer" runat="server" />
        <wx:Button id="btnClose" Text="Close" runat="server" />
    </wx:NavigationBar>
</form>
</body>
</html>
