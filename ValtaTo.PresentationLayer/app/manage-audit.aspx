<%@ Page Language="C#" MasterPageFile="~/App.Master" AutoEventWireup="true" CodeBehind="../manage-audit.aspx.cs" Inherits="ValtaTo.PresentationLayer.manage_audit" %>
<asp:Content ContentPlaceHolderID="app_master_title_container" runat="server">Audit Log - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="app_master_metadata_container" runat="server"><%= ValtaTo.PresentationLayer.HelperUI.ReferenceScript("js/manage-audit.js") %></asp:Content>
<asp:Content ContentPlaceHolderID="app_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Audit Log</h1>
        <p><a id="link_backto_admin_tasks" runat="server" href="~/app/admin-tasks.aspx">Back to Admin Tasks</a></p>
        <%-- The filter: its script posts these fields to GetAuditData and shows the table in audit_data. --%>
        <p><label>From</label> <input type="text" id="filter_audit_from" />
            <label>To</label> <input type="text" id="filter_audit_to" />
            <label>User</label> <select id="filter_user_list" runat="server"></select>
            <label>Message</label> <input type="text" id="filter_audit_message" />
            <input type="button" value="Show" onclick="getAuditData();" /></p>
        <div id="audit_data"></div>
    </div>
</asp:Content>
