<%@ Page Language="C#" MasterPageFile="~/App.Master" AutoEventWireup="true" CodeBehind="../invite-colleagues.aspx.cs" Inherits="ValtaTo.PresentationLayer.invite_colleagues" %>
<asp:Content ContentPlaceHolderID="app_master_title_container" runat="server">Invite Colleagues - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="app_master_metadata_container" runat="server"><%= ValtaTo.PresentationLayer.HelperUI.ReferenceScript("js/invite-colleagues.js") %></asp:Content>
<asp:Content ContentPlaceHolderID="app_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Invite Colleagues</h1>
        <div id="inviteesListData" runat="server"></div>
        <%-- The send-invites dialog: its script posts these fields to SendInvites. --%>
        <asp:Panel ID="Panel_SendInvites" runat="server" CssClass="hide">
            <p><label>First Name</label> <input type="text" id="invitee_first_name" /></p>
            <p><label>Last Name</label> <input type="text" id="invitee_last_name" /></p>
            <p><label>Email Address</label> <input type="text" id="invitee_email_address" /></p>
            <p><label>Message</label> <textarea id="invite_message"></textarea></p>
            <p><input type="button" value="Send" onclick="sendInvites();" /> <span id="send_invites_status"></span></p>
        </asp:Panel>
    </div>
</asp:Content>
