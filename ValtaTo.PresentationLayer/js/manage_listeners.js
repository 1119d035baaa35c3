// Listeners: the upload form, the list of a listener's uploaded files and their deletion, through
// the page methods GetUploadedFiles and DeleteUploadedFile; UploadFileHandler.ashx answers an
// upload with a call to uploadFileResponse.

var valtaToListeners = (function () {
    // Posts the request to the page method and hands its answer (sent as JSON in "d") to done.
    function callPageMethod(method, request, done) {
        var xhr = new XMLHttpRequest();
        xhr.open("POST", location.pathname + "/" + method);
        xhr.setRequestHeader("Content-Type", "application/json; charset=utf-8");
        xhr.onload = function () { done(xhr.status == 200 ? JSON.parse(JSON.parse(xhr.responseText).d) : {}); };
        xhr.send(JSON.stringify({ clientDtoRequest: request }));
    }

    return {
        showUploadFileDialog: function (listenerId) {
            document.getElementById("hidden_listener_id").value = listenerId;
            document.getElementById("upload_file_status").innerHTML = "";
            document.getElementById("form_upload_file").style.display = "";
        },

        // isSuccess: 1 when the file is uploaded; errorMsg: why not.
        uploadFileResponse: function (isSuccess, errorMsg) {
            document.getElementById("upload_file_status").innerHTML = isSuccess == 1 ? "The file is uploaded." : "Sorry, uploading the file failed. " + errorMsg;
            if (isSuccess == 1) {
                valtaToListeners.showUploadedFilesDialog(parseInt(document.getElementById("hidden_listener_id").value, 10));
            }
        },

        showUploadedFilesDialog: function (listenerId) {
            callPageMethod("GetUploadedFiles", { listenerId: listenerId }, function (response) {
                document.getElementById("uploaded_files_data").innerHTML = response.statusCode == 1
                    ? response.uploadedFilesAsHtml : "Sorry, listing the uploaded files failed. Try again later.";
            });
        },

        deleteUploadedFile: function (listenerId, uploadFileId) {
            callPageMethod("DeleteUploadedFile", { listenerId: listenerId, uploadFileId: uploadFileId }, function (response) {
                if (response.statusCode == 1) {
                    valtaToListeners.showUploadedFilesDialog(listenerId);
                } else {
                    document.getElementById("uploaded_files_data").innerHTML = "Sorry, deleting the file failed. Try again later.";
                }
            });
        }
    };
}());
