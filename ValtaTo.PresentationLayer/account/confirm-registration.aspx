<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="../confirm-registration.aspx.cs" Inherits="ValtaTo.PresentationLayer.confirm_registration" %>
<asp:Content ContentPlaceHolderID="site_master_title_container" runat="server">Confirm Registration - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="site_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Confirm Registration</h1>
        <div id="status_message" runat="server" visible="false" class="status-message"></div>
    </div>
    <div id="page_success_content" runat="server" visible="false">
        <h1>Registration confirmed</h1>
        <p>Thank you for confirming your email address. Once ValtaTo administrator has approved your registration, you can
            <a id="link_signin" runat="server" href="~/account/signin.aspx">sign in</a>.</p>
    </div>
</asp:Content>
