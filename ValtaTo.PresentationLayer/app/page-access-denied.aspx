<%@ Page Language="C#" MasterPageFile="~/App.Master" AutoEventWireup="true" CodeBehind="../page-access-denied.aspx.cs" Inherits="ValtaTo.PresentationLayer.page_access_denied" %>
<asp:Content ContentPlaceHolderID="app_master_title_container" runat="server">Access Denied - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="app_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Access denied</h1>
        <p>You do not have access to that page. If you think you should, please <a id="link_support" runat="server" href="~/pages/contact-support.aspx">contact support</a>.</p>
    </div>
</asp:Content>
