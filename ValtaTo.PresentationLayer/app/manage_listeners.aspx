<%@ Page Language="C#" MasterPageFile="~/App.Master" AutoEventWireup="true" CodeBehind="../manage_listeners.aspx.cs" Inherits="ValtaTo.PresentationLayer.manage_listeners" %>
<asp:Content ContentPlaceHolderID="app_master_title_container" runat="server">Listeners - ValtaTo</asp:Content>
<asp:Content ContentPlaceHolderID="app_master_metadata_container" runat="server"><%= ValtaTo.PresentationLayer.HelperUI.ReferenceScript("js/manage_listeners.js") %></asp:Content>
<asp:Content ContentPlaceHolderID="app_master_main_container" runat="server">
    <div id="page_initial_content" runat="server">
        <h1>Listeners (<span id="listeners_count" runat="server">0</span>)</h1>
        <p><a id="link_backto_admin_tasks" runat="server" href="~/app/admin-tasks.aspx">Back to Admin Tasks</a>
            <a id="link_refresh" runat="server" href="~/app/manage_listeners.aspx">Refresh</a></p>
        <div id="listeners_data" runat="server"></div>
        <div id="uploaded_files_data"></div>
    </div>
</asp:Content>
<asp:Content ContentPlaceHolderID="app_master_footer_container" runat="server">
    <%-- The upload form is plain HTML, so its field names reach UploadFileHandler.ashx unchanged;
         the handler answers into the iframe with a call to parent.valtaToListeners.uploadFileResponse. --%>
    <form id="form_upload_file" method="post" enctype="multipart/form-data" action="../UploadFileHandler.ashx" target="iframe_upload_file" style="display:none;">
        <input type="hidden" id="hidden_listener_id" name="hidden_listener_id" value="" />
        <input type="file" id="file_upload" name="file_upload" />
        <input type="submit" value="Upload" /> <span id="upload_file_status"></span>
    </form>
    <iframe id="iframe_upload_file" name="iframe_upload_file" style="display:none;"></iframe>
</asp:Content>
