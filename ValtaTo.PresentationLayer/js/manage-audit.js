// Audit Log: posts the filter to the page method GetAuditData and shows its table in audit_data.

function getAuditData() {
    var request = {
        auditFrom: document.getElementById("filter_audit_from").value,
        auditTo: document.getElementById("filter_audit_to").value,
        auditUser: parseInt(document.querySelector("[id$='filter_user_list']").value, 10),
        auditMessage: document.getElementById("filter_audit_message").value,
        pageNumber: 1,
        pageSize: 200
    };
    var xhr = new XMLHttpRequest();
    xhr.open("POST", location.pathname + "/GetAuditData");
    xhr.setRequestHeader("Content-Type", "application/json; charset=utf-8");
    xhr.onload = function () {
        // The page method answers {"d": "<the response as JSON>"}.
        var response = xhr.status == 200 ? JSON.parse(JSON.parse(xhr.responseText).d) : {};
        document.getElementById("audit_data").innerHTML = response.statusCode == 1
            ? response.auditDataAsHtml : "Sorry, getting the audit data failed. Please check the filter and try again.";
    };
    xhr.send(JSON.stringify({ clientDtoRequest: request }));
}
