<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="../page_not_found.aspx.cs" Inherits="ValtaTo.PresentationLayer.page_not_found" %>
<asp:Content ContentPlaceHolderID="site_master_title_container" runat="server">Page Not Found - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="site_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Sorry, the page was not found</h1>
        <p>The page you asked for does not exist. If you followed a link here, please <a id="link_contact" runat="server" href="~/pages/contact-support.aspx">contact support</a>.</p>
    </div>
</asp:Content>
