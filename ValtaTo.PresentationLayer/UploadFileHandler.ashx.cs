using System;
using System.IO;
using System.Text;
using System.Web;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using System.Web.SessionState;


namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// Handles a single posted file and always answers with an HTML script block, so the page that
    /// posted it can read the outcome from the response.
    /// </summary>
    public class UploadFileHandler : IHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        public void ProcessRequest (HttpContext context)
        {
            // Stays 0 on every path except a service success; the page treats 1 as success.
            int result = 0;
            string msg = string.Empty;
            try
            {
                // With no file posted, nothing is saved and the script reports 0 with an empty
                // message.
                if (context.Request.Files.Count > 0)
                {
                    //save the file to the temp folder
                    //get the path for the temp folder...
                    string folderPath = @"C:\Temp";
                    // One client is reused for both the setting lookup and the upload call.
                    ServiceClient serviceClient = new ServiceClient();
                    // Posted to without the listeners page, so that page's own check is made here too
                    if (!UserOperations.IsOperationAllowed(serviceClient.SignedInUserContext, Helper.HLOperation.RoleRead))
                    {
                        throw new UnauthorizedAccessException("Access denied.");
                    }

                    Request_GetAppSetting request = new Request_GetAppSetting();
                    request.Name = "TempFolder";
                    Response_GetAppSetting response = serviceClient.GetAppSetting(request);
                    // A failed lookup or an empty setting leaves the default folder in place.
                    if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
                    {
                       if (!string.IsNullOrEmpty(response.Value))
                       {
                           folderPath = response.Value;
                       }
                    }
                    Helper.CreateDirectoriesInPath(folderPath);
                    //save the uploaded file to the temp folder
                    HttpPostedFile postedFile = context.Request.Files[0];
                    // Keeps only the file-name part, because some browsers post a full client
                    // path.
                    string filename = Path.GetFileName(postedFile.FileName);
                    // An empty name or a zero-length body counts as "nothing selected", not as an
                    // error.
                    if (string.IsNullOrEmpty(filename) || postedFile.ContentLength == 0)
                    {
                        msg = "No file is selected.";
                    }
                    else
                    {
                       string fullPath = Path.Combine(folderPath, filename);
                       //remove any file with the same name...
                       if (File.Exists(fullPath))
                       {
                          // Deleting first means a later upload with the same name replaces the
                          // earlier one.
                          File.Delete(fullPath);
                       }
                       //save the file to the file system
                       postedFile.SaveAs(fullPath);
                       // The service is called only once the file is on disk, since it receives
                       // just the name and not the content.
                       if (File.Exists(fullPath))
                       {
                          //call the service method
                          Request_UploadFile requestUploadFile = new Request_UploadFile();
                          // The listener id comes from a hidden form field on the posting page.
                          requestUploadFile.ListenerId = Helper.ConvertToInt32(Helper.GetRequestFieldValue("hidden_listener_id", Helper.RequestMethodType.FormPost));
                          requestUploadFile.OriginalFileName = filename;
                          Response_UploadFile responseUploadFile = serviceClient.UploadFile(requestUploadFile);
                          if (responseUploadFile.Status.OperationStatus == MessageStatus.StatusType.Success)
                          {
                             result = 1;//success
                          }
                          else
                          {
                             msg = responseUploadFile.Status.OperationResult.Message;
                          }
                       }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and its message is passed to the page, so the script is
                // still written.
                ErrorHandler.Instance.UIHandleError(ex);
                msg = ex.Message;
            }
            //return the javascript to the calling page to display the result of uploading the file...
            /* Script calls the method below:
            parent.valtaToListeners.uploadFileResponse = function (isSuccess, errorMsg)
            isSuccess = the call is successful - 1
            errorMsg  = error message
            */
            StringBuilder script = new StringBuilder();
            script.Append("<script language='javascript' type='text/javascript'>");
            // The message goes inside a single-quoted JavaScript string, so it is encoded before
            // being inserted.
            script.AppendFormat("parent.valtaToListeners.uploadFileResponse({0},'{1}');", result, Helper.Replace(msg, Helper.ReplaceType.MessageEncode));
            script.Append("</script>");
            context.Response.ContentType = "text/html";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(script.ToString());
        }

        /// <summary>
        /// A new handler instance is created for each request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
