<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="../page-error.aspx.cs" Inherits="ValtaTo.PresentationLayer.page_error" %>
<asp:Content ContentPlaceHolderID="site_master_title_container" runat="server">Error - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="site_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Sorry, an error occurred</h1>
        <p>The error has been logged. Please try again later, or <a id="link_contact" runat="server" href="~/pages/contact-support.aspx">contact support</a>.</p>
    </div>
</asp:Content>
