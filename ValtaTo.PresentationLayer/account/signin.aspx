<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="../signin.aspx.cs" Inherits="ValtaTo.PresentationLayer.signin" %>
<asp:Content ContentPlaceHolderID="site_master_title_container" runat="server">Sign In - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="site_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Sign In</h1>
        <div id="status_message" runat="server" visible="false" class="status-message"></div>
        <p><label>Email Address</label> <input type="text" id="text_email_address" runat="server" /></p>
        <p><label>Password</label> <input type="password" id="text_password" runat="server" />
            <a id="link_reset_password" runat="server" href="~/account/reset-password.aspx">Forgot your password?</a></p>
        <p><input type="submit" id="button_signin" runat="server" value="Sign In" onserverclick="ButtonSignIn_OnClick" /></p>
    </div>
</asp:Content>
