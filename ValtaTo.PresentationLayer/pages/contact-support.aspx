<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="../contact-support.aspx.cs" Inherits="ValtaTo.PresentationLayer.contact_support" %>
<asp:Content ContentPlaceHolderID="site_master_title_container" runat="server">Contact Support - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="site_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Contact Support</h1>
        <asp:Label ID="StatusMessage" runat="server" Visible="false" CssClass="status-message" />
        <p><asp:Label ID="LabelFullName" runat="server" AssociatedControlID="TextBoxFullName" Text="Full Name" />
            <asp:TextBox ID="TextBoxFullName" runat="server" /> <asp:Label ID="ValidationMsg_TextBoxFullName" runat="server" CssClass="validation-message" /></p>
        <p><asp:Label ID="LabelEmailAddress" runat="server" AssociatedControlID="TextBoxEmailAddress" Text="Email Address" />
            <asp:TextBox ID="TextBoxEmailAddress" runat="server" /> <asp:Label ID="ValidationMsg_TextBoxEmailAddress" runat="server" CssClass="validation-message" /></p>
        <p><asp:Label ID="LabelPhoneNumber" runat="server" AssociatedControlID="TextBoxPhoneNumber" Text="Phone Number" />
            <asp:TextBox ID="TextBoxPhoneNumber" runat="server" /> <asp:Label ID="ValidationMsg_TextBoxPhoneNumber" runat="server" CssClass="validation-message" /></p>
        <p><asp:Label ID="LabelOrganization" runat="server" AssociatedControlID="TextBoxOrganization" Text="Organization" />
            <asp:TextBox ID="TextBoxOrganization" runat="server" /> <asp:Label ID="ValidationMsg_TextBoxOrganization" runat="server" CssClass="validation-message" /></p>
        <p><asp:Label ID="LabelMessage" runat="server" AssociatedControlID="TextBoxMessage" Text="Message" />
            <asp:TextBox ID="TextBoxMessage" runat="server" TextMode="MultiLine" /> <asp:Label ID="ValidationMsg_TextBoxMessage" runat="server" CssClass="validation-message" /></p>
        <p><button id="buttonSubmit" runat="server" onserverclick="ButtonSubmit_OnClick">Submit</button></p>
    </div>
    <div id="page_success_content" runat="server" visible="false">
        <h1>Thank you</h1>
        <p>Your message has been sent to ValtaTo support. We will get back to you soon.</p>
    </div>
</asp:Content>
