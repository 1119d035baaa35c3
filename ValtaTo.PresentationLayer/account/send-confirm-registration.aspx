<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="../send-confirm-registration.aspx.cs" Inherits="ValtaTo.PresentationLayer.send_confirm_registration" %>
<asp:Content ContentPlaceHolderID="site_master_title_container" runat="server">Send Confirm Registration Email - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="site_master_main_container" runat="server">
    <div id="page_send_confirm_registration_content" runat="server">
        <h1>Send Confirm Registration Email</h1>
        <p>Not registered yet? <a id="link_register" runat="server" href="~/account/register.aspx">Register</a>.</p>
        <div id="status_message" runat="server" visible="false" class="status-message"></div>
        <p><label>Email Address</label> <input type="text" id="text_email_address" runat="server" /> <span id="valmsg_text_email_address" runat="server" class="validation-message"></span></p>
        <p><input type="submit" id="button_send_confirm_registration" runat="server" value="Send" onserverclick="ButtonSendConfirmRegistration_OnClick" /></p>
    </div>
    <div id="page_send_confirm_registration_success_content" runat="server" visible="false">
        <h1>Email sent</h1>
        <p>A confirm registration email has been sent to <span id="label_emailaddress_success" runat="server"></span>.
            Did not get it? <a id="link_confirm_email" runat="server" href="~/account/send-confirm-registration.aspx">Send it again</a>.</p>
    </div>
</asp:Content>
