<%@ Control Language="c#" Codebehind="TaskManagerCorrespondence.ascx.cs" Inherits="Welririx.Core.Correspondence.TaskManagerCorrespondence" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea id="gaBlank" runat="server">
    <wx:CheckBox id="cbStopOnError" Text="Stop on error" runat="server" />
    <wx:CheckBox id="cbStopOnPresortFailure" Text="Stop on presort failure" runat="server" />
    <wx:Label id="lblMessage" runat="server" />
</wx:GroupArea>
