<%@ Page Language="C#" MasterPageFile="~/App.Master" AutoEventWireup="true" CodeBehind="../admin-tasks.aspx.cs" Inherits="ValtaTo.PresentationLayer.admin_tasks" %>
<asp:Content ContentPlaceHolderID="app_master_title_container" runat="server">Admin Tasks - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="app_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Admin Tasks</h1>
        <ul class="admin-tasks">
            <li><a id="link_manage_users" runat="server" href="~/app/manage-users.aspx">Manage Users</a></li>
            <li><a id="link_manage_role_dashboards" runat="server" href="~/app/manage-role-dashboards.aspx">Manage Role Dashboards</a></li>
            <li><a id="link_manage_listeners" runat="server" href="~/app/manage_listeners.aspx">Manage Listeners</a></li>
            <li><a id="link_manage_audit" runat="server" href="~/app/manage-audit.aspx">Audit Log</a></li>
        </ul>
    </div>
</asp:Content>
