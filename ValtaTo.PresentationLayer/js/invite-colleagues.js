// Invite Colleagues: the send-invites dialog, which posts its fields to the page method SendInvites.

// Opens the dialog (the Panel_SendInvites of the page).
function showSendInvitesDialog() {
    var panel = document.querySelector("[id$='Panel_SendInvites']");
    panel.className = panel.className.replace("hide", "");
    document.getElementById("invitee_first_name").focus();
}

// Sends the invitation; on success the page loads again and lists the invitee.
function sendInvites() {
    var request = {
        invitees: [{
            firstName: document.getElementById("invitee_first_name").value,
            lastName: document.getElementById("invitee_last_name").value,
            emailAddress: document.getElementById("invitee_email_address").value
        }],
        message: document.getElementById("invite_message").value
    };
    var xhr = new XMLHttpRequest();
    xhr.open("POST", location.pathname + "/SendInvites");
    xhr.setRequestHeader("Content-Type", "application/json; charset=utf-8");
    xhr.onload = function () {
        // The page method answers {"d": "<the response as JSON>"}.
        if (xhr.status == 200 && JSON.parse(JSON.parse(xhr.responseText).d).statusCode == 1) {
            location.reload();
        } else {
            document.getElementById("send_invites_status").innerHTML = "Sorry, sending the invitation failed. Please check the fields and try again.";
        }
    };
    xhr.send(JSON.stringify({ clientDtoRequest: request }));
}
