/*
 * Serves listener lookups and the upload, listing and deletion of load files for a listener,
 * reading and writing through ListenerDAL. GetListener builds the listener record and its program
 * paths. UploadFile and DeleteUploadedFile call it first and use the first program's process path
 * to find the Unprocessed folder. UploadFile moves a file from the TempFolder app setting into
 * that folder under a generated name and then records it. DeleteUploadedFile removes the file and
 * its record inside one transaction scope. Every method logs an exception through ErrorHandler and
 * rethrows it, and an early exit returns the response without setting Success.
 */
using System;
using System.Transactions;
using System.Data;
using ValtaTo.Utilities;
using ValtaTo.DataLayer;
using ValtaTo.DataTransferObjects;
using System.IO;

namespace ValtaTo.BusinessLayer
{
    public class ListenerBL
    {
        /// <summary>
        /// Reads the listener row and its program rows for request.ListenerId, and adds at most one
        /// program item to ListenerProgramList. Success is set whenever no exception occurs, even
        /// when no listener row is found, so callers check the program list count as well as the
        /// status.
        /// </summary>
        public Response_GetListener GetListener(Request_GetListener request, ServiceRequest userContext)
        {
            Response_GetListener response = new Response_GetListener();

            try
            {
                int listenerId = request.ListenerId;
                ListenerDAL listenerDAL = new ListenerDAL();
                DataSet listener = listenerDAL.GetListener(listenerId);

                // Fields are copied only when the listener query returns at least one row;
                // otherwise ListenerInfo is left as constructed.
                if (Helper.GetDataSetRowCount(listener) > 0)
                {
                    response.ListenerInfo.Id = listenerId;
                    response.ListenerInfo.Guid = Helper.GetDataSetFieldValue(listener, "Guid");
                    response.ListenerInfo.Type = Helper.GetDataSetFieldValue(listener, "Type");
                    response.ListenerInfo.Available = Helper.GetDataSetFieldValue(listener, "Available");
                }

                DataSet listenerProgram = listenerDAL.GetListenerPrograms(listenerId);

                if (Helper.GetDataSetRowCount(listenerProgram) > 0)
                {
                    DTO_DataLoadListenerProgram listenerProgramItem = new DTO_DataLoadListenerProgram();
                    // Id arrives as a field value and goes through Helper.ConvertToInt32, while
                    // ListenerId reuses the requested id rather than a column.
                    listenerProgramItem.Id = Helper.ConvertToInt32(Helper.GetDataSetFieldValue(listenerProgram, "Id"));
                    listenerProgramItem.ListenerId = listenerId;
                    listenerProgramItem.Guid = Helper.GetDataSetFieldValue(listenerProgram, "Guid");
                    listenerProgramItem.Available = Helper.GetDataSetFieldValue(listenerProgram, "Available");
                    listenerProgramItem.IsDefault = Helper.GetDataSetFieldValue(listenerProgram, "IsDefault");
                    listenerProgramItem.LoadFileSourcePath = Helper.GetDataSetFieldValue(listenerProgram, "LoadFileSourcePath");
                    listenerProgramItem.LoadLogFileSourcePath = Helper.GetDataSetFieldValue(listenerProgram, "LoadLogFileSourcePath");
                    listenerProgramItem.LoadFileDownloadPath = Helper.GetDataSetFieldValue(listenerProgram, "LoadFileDownloadPath");
                    // LoadFileProcessPath is the root to which UploadFile and DeleteUploadedFile
                    // append "Unprocessed".
                    listenerProgramItem.LoadFileProcessPath = Helper.GetDataSetFieldValue(listenerProgram, "LoadFileProcessPath");
                    response.ListenerInfo.ListenerProgramList.Add(listenerProgramItem);
                }

                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown with a bare throw, so the caller gets the
                // original exception and stack trace.
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }

            return response;
        }

        /// <summary>
        /// Moves a file that already sits in the temp folder into the listener's Unprocessed
        /// folder, then inserts an upload record. Success is set only when the file exists at its
        /// new path and the insert reports at least one row.
        /// </summary>
        public Response_UploadFile UploadFile(Request_UploadFile request, ServiceRequest userContext)
        {
            Response_UploadFile response = new Response_UploadFile();

            try
            {
                int signedInUserId = userContext.SignedInUserId;

                // A null or empty name ends the call at once, before any setting or listener
                // lookup.
                if (string.IsNullOrEmpty(request.OriginalFileName))
                {
                    return response;
                }

                //The filename must not have any "path" related information
                request.OriginalFileName = Path.GetFileName(request.OriginalFileName);

                // The temp folder is where the file must already sit, and a Failure status from the
                // setting lookup stops the upload.
                AppSettingBL appSettingBL = new AppSettingBL();
                Request_GetAppSetting requestGetAppSetting = new Request_GetAppSetting();
                requestGetAppSetting.Name = "TempFolder";
                Response_GetAppSetting responseGetAppSetting = appSettingBL.GetAppSetting(requestGetAppSetting);

                if (responseGetAppSetting.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    return response;
                }

                ListenerBL listenerBL = new ListenerBL();
                Request_GetListener requestGetListener = new Request_GetListener();
                requestGetListener.ListenerId = request.ListenerId;
                // The listener type and the first program's process path both come from this
                // response.
                Response_GetListener responseGetListener = listenerBL.GetListener(requestGetListener, userContext);

                if (responseGetListener.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    return response;
                }

                // Without a program row there is no process path to move the file into.
                if (responseGetListener.ListenerInfo.ListenerProgramList.Count <= 0)
                {
                    return response;
                }

                string sourceFilePath = responseGetAppSetting.Value;
                // With TempFolder "C:\Temp" and name "report.HL7", this gives
                // "C:\Temp\report.HL7".
                string originalFile = Path.Combine(sourceFilePath, request.OriginalFileName);

                FileInfo originalFileInfo = new FileInfo(originalFile);

                string extension = string.Empty;
                // Maps the listener type to the single extension it accepts. EXE_WellsoftEms and
                // FILE_Csv both take ".csv", and a type not listed leaves extension empty.
                switch (Helper.EnumParse<Helper.ListenerType>(responseGetListener.ListenerInfo.Type))
                {
                    case Helper.ListenerType.EXE_HL7:
                        extension = ".hl7";
                        break;

                    case Helper.ListenerType.FILE_Xml:
                        extension = ".xml";
                        break;

                    case Helper.ListenerType.FILE_Excel:
                        extension = ".xls";
                        break;

                    case Helper.ListenerType.FILE_Ics:
                        extension = ".ics";
                        break;

                    case Helper.ListenerType.EXE_WellsoftEms:
                    case Helper.ListenerType.FILE_Csv:
                        extension = ".csv";
                        break;
                }

                // The uploaded extension is lowercased before the comparison. So "report.HL7"
                // passes for EXE_HL7 (".HL7" becomes ".hl7"), while "report.txt" fails and the
                // message shows both extensions split by an HTML line break.
                if (extension != originalFileInfo.Extension.ToLower())
                {
                    response.Status.OperationResult.Message = string.Format("Uploaded file extension: {0} <br/>Allowed file extension: {1}", originalFileInfo.Extension.ToLower(), extension);
                    return response;
                }

                // The stored name uses local-time ticks, for example
                // "valtato_635000000000000000.hl7", so two uploads of the same original name do
                // not overwrite each other in the folder.
                string loadFileName = string.Format("valtato_{0}{1}", DateTime.Now.Ticks.ToString(), originalFileInfo.Extension.ToLower());
                string rootUnProcessedFolder = responseGetListener.ListenerInfo.ListenerProgramList[0].LoadFileProcessPath;
                // For a process path "D:\Load" the result is
                // "D:\Load\Unprocessed\valtato_<ticks>.hl7". DeleteUploadedFile rebuilds this same
                // path from the stored LoadFileName, so the subfolder name must match in both
                // places.
                string fileProcessPath = Path.Combine(Path.Combine(rootUnProcessedFolder, "Unprocessed"), loadFileName);

                // File.Move throws if the source is missing or the target already exists, and the
                // catch block then logs and rethrows.
                File.Move(originalFile, fileProcessPath);

                if (File.Exists(fileProcessPath))
                {
                    // Only the database insert runs in the transaction scope. ts.Complete is
                    // called only when AddNewUploadFile returns 1 or more; leaving the using block
                    // without it rolls the insert back.
                    using (TransactionScope ts = new TransactionScope())
                    {
                        ListenerDAL listenerDAL = new ListenerDAL();
                        DTO_UploadFile uploadFile = new DTO_UploadFile();
                        uploadFile.UserId = signedInUserId;
                        uploadFile.ListenerId = request.ListenerId;
                        uploadFile.OriginalFileName = request.OriginalFileName;
                        FileInfo fileProcessInfo = new FileInfo(fileProcessPath);
                        // The modified date is read from the file at its new path, after the move.
                        uploadFile.OriginalFileModifiedDate = fileProcessInfo.LastWriteTime;
                        // The generated name is stored so DeleteUploadedFile can find the file
                        // again.
                        uploadFile.LoadFileName = loadFileName;

                        if (listenerDAL.AddNewUploadFile(uploadFile) >= 1)
                        {
                            ts.Complete();
                            response.Status.OperationStatus = MessageStatus.StatusType.Success;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }

            return response;
        }

        /// <summary>
        /// Returns whatever ListenerDAL gives for the listener, with no further filtering here.
        /// </summary>
        public Response_GetUploadedFiles GetUploadedFiles(Request_GetUploadedFiles request, ServiceRequest userContext)
        {
            Response_GetUploadedFiles response = new Response_GetUploadedFiles();

            try
            {
                int signedInUserId = userContext.SignedInUserId;
                ListenerDAL listenerDAL = new ListenerDAL();
                response.UploadedFiles = listenerDAL.GetUploadedFiles(request.ListenerId);

                response.Status.OperationStatus = MessageStatus.StatusType.Success;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }

            return response;
        }


        /// <summary>
        /// Deletes one uploaded file and its record after checking that the upload id belongs to
        /// the given listener.
        /// </summary>
        public Response_DeleteUploadedFile DeleteUploadedFile(Request_DeleteUploadedFile request, ServiceRequest userContext)
        {
            Response_DeleteUploadedFile response = new Response_DeleteUploadedFile();

            try
            {
                int signedInUserId = userContext.SignedInUserId;

                ListenerBL listenerBL = new ListenerBL();
                ListenerDAL listenerDAL = new ListenerDAL();

                Request_GetListener requestGetListener = new Request_GetListener();
                requestGetListener.ListenerId = request.ListenerId;
                Response_GetListener responseGetListener = listenerBL.GetListener(requestGetListener, userContext);

                if (responseGetListener.Status.OperationStatus == MessageStatus.StatusType.Failure)
                {
                    return response;
                }

                if (responseGetListener.ListenerInfo.ListenerProgramList.Count <= 0)
                {
                    return response;
                }

                // The lookup, the file delete and the record delete run inside one transaction
                // scope. Success is set only when DeleteUploadFile reports exactly one row.
                using (TransactionScope ts = new TransactionScope())
                {
                    //validate if the listenerid and uploadfileid is exists, then proceed to delete
                    DataSet uploadFile = listenerDAL.GetUploadedFile(request.ListenerId, request.UploadFileId);

                    if (Helper.GetDataSetRowCount(uploadFile) > 0)
                    {
                        string rootUnProcessedFolder = responseGetListener.ListenerInfo.ListenerProgramList[0].LoadFileProcessPath;
                        string fileProcessPath = Path.Combine(Path.Combine(rootUnProcessedFolder, "Unprocessed"), Helper.GetDataSetFieldValue(uploadFile, "LoadFileName"));

                        bool fileDeletedResult = false;

                        // A file that is already absent still counts as deleted, so a record whose
                        // file is gone can still be removed.
                        if (File.Exists(fileProcessPath))
                        {
                            File.Delete(fileProcessPath);
                            fileDeletedResult = true;
                        }
                        else
                        {
                            fileDeletedResult = true;
                        }

                        if (fileDeletedResult)
                        {
                            // Any count other than 1 leaves the scope without Complete, so the
                            // record delete is rolled back.
                            if (listenerDAL.DeleteUploadFile(request.ListenerId, request.UploadFileId) == 1)
                            {
                                ts.Complete();
                                response.Status.OperationStatus = MessageStatus.StatusType.Success;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }

            return response;
        }
    }
}
