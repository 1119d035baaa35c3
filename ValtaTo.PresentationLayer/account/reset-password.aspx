<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="../reset-password.aspx.cs" Inherits="ValtaTo.PresentationLayer.reset_password" %>
<asp:Content ContentPlaceHolderID="site_master_title_container" runat="server">Reset Password - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="site_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Reset Password</h1>
        <p>Remember your password? <a id="link_signin_1" runat="server" href="~/account/signin.aspx">Sign in</a>.</p>
        <div id="status_message" runat="server" visible="false" class="status-message"></div>
        <%-- Without an id: the email address the reset link goes to. With the emailed id: the new password. --%>
        <div id="panel_email_address" runat="server">
            <p><label>Email Address</label> <input type="text" id="text_email_address" runat="server" /> <span id="valmsg_text_email_address" runat="server" class="validation-message"></span></p>
            <p><input type="submit" id="button_send_reset_password" runat="server" value="Send" onserverclick="ButtonSendResetPassword_OnClick" /></p>
        </div>
        <div id="panel_new_password" runat="server" visible="false">
            <p><label>New Password</label> <input type="password" id="text_password" runat="server" /> <span id="valmsg_text_password" runat="server" class="validation-message"></span></p>
            <p><label>Re-enter Password</label> <input type="password" id="text_reenter_password" runat="server" /> <span id="valmsg_text_reenter_password" runat="server" class="validation-message"></span></p>
            <p><input type="submit" id="button_set_new_password" runat="server" value="Set Password" onserverclick="ButtonSetNewPassword_OnClick" /></p>
        </div>
    </div>
    <div id="page_send_success_content" runat="server" visible="false">
        <h1>Email sent</h1>
        <p>A reset password email has been sent to <span id="label_emailaddress_success" runat="server"></span>.
            Please set your new password by clicking on the link in that email.</p>
    </div>
    <div id="page_success_content" runat="server" visible="false">
        <h1>Password changed</h1>
        <p>Your new password is set. You can <a id="link_signin_2" runat="server" href="~/account/signin.aspx">sign in</a> with it now.</p>
    </div>
</asp:Content>
