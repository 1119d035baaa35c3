<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="../register.aspx.cs" Inherits="ValtaTo.PresentationLayer.register" %>
<asp:Content ContentPlaceHolderID="site_master_title_container" runat="server">Register - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="site_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Register</h1>
        <p>Already registered? <a id="link_signin_1" runat="server" href="~/account/signin.aspx">Sign in</a>.
            Did not get the confirmation email? <a id="link_confirm_register_1" runat="server" href="~/account/send-confirm-registration.aspx">Send it again</a>.</p>
        <div id="status_message" runat="server" visible="false" class="status-message"></div>
        <p><label>First Name</label> <input type="text" id="text_first_name" runat="server" /> <span id="valmsg_text_first_name" runat="server" class="validation-message"></span></p>
        <p><label>Last Name</label> <input type="text" id="text_last_name" runat="server" /> <span id="valmsg_text_last_name" runat="server" class="validation-message"></span></p>
        <p><label>Email Address</label> <input type="text" id="text_email_address" runat="server" /> <span id="valmsg_text_email_address" runat="server" class="validation-message"></span></p>
        <p><label>Password</label> <input type="password" id="text_password" runat="server" /> <span id="valmsg_text_password" runat="server" class="validation-message"></span></p>
        <p><label>Re-enter Password</label> <input type="password" id="text_reenter_password" runat="server" /> <span id="valmsg_text_reenter_password" runat="server" class="validation-message"></span></p>
        <p><label>Role</label> <select id="list_user_roles" runat="server"></select> <span id="valmsg_list_user_roles" runat="server" class="validation-message"></span></p>
        <p><label>Organization Name</label> <input type="text" id="text_organization_name" runat="server" /> <span id="valmsg_text_organization_name" runat="server" class="validation-message"></span></p>
        <p><label>National Provider ID</label> <input type="text" id="text_npi" runat="server" /> <span id="valmsg_text_npi" runat="server" class="validation-message"></span></p>
        <p><input type="checkbox" id="check_terms_of_service" runat="server" />
            <label id="label_terms_of_service" runat="server">I agree to the <a id="link_tos" runat="server">Terms of Service</a></label>
            <span id="valmsg_check_terms_of_service" runat="server" class="validation-message"></span></p>
        <p><input type="submit" id="button_register" runat="server" value="Register" onserverclick="ButtonRegister_OnClick" /></p>
    </div>
    <div id="page_success_content" runat="server" visible="false">
        <h1>Thank you for registering</h1>
        <p>A confirmation email has been sent to <span id="label_emailaddress_success" runat="server"></span>.
            Please confirm your registration by clicking on the link in that email, then <a id="link_signin_2" runat="server" href="~/account/signin.aspx">sign in</a>.</p>
        <p>Did not get the email? <a id="link_confirm_register_2" runat="server" href="~/account/send-confirm-registration.aspx">Send it again</a>.</p>
    </div>
</asp:Content>
