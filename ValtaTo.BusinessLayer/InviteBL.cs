// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;
using System.Collections.Generic;
using System.Text;
using System.Transactions;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the colleagues the signed-in user invites: listing them, sending
    /// invitations and sending them again, each with an invitation email.
    /// </summary>
    public class InviteBL
    {
        #region GetInvitees

        /// <summary>
        /// Method to retrive the invitees of the signed-in user.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetInvitees</returns>
        public Response_GetInvitees GetInvitees(Request_GetInvitees request, ServiceRequest userContext)
        {
            Response_GetInvitees response = new Response_GetInvitees();
            try
            {
                InviteDAL inviteDAL = new InviteDAL();
                response.Invitees = new List<DTO_Invitee>(inviteDAL.GetInvitees(userContext.SignedInUserId));
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region SendInvite

        /// <summary>
        /// Method to store an invitation for each invitee and email it, with the user's message.
        /// The emails go out only once every invitation is stored.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_SendInvite</returns>
        public Response_SendInvite SendInvite(Request_SendInvite request, ServiceRequest userContext)
        {
            Response_SendInvite response = new Response_SendInvite();
            try
            {
                InviteDAL inviteDAL = new InviteDAL();
                using (TransactionScope ts = new TransactionScope())
                {
                    int iStored = 0;
                    foreach (DTO_Invitee invitee in request.Invitees)
                    {
                        invitee.EmailGuid = Guid.NewGuid();
                        if (inviteDAL.SendInvite(userContext.SignedInUserId, invitee) > 0)          // INSERT
                        {
                            iStored++;
                        }
                    }
                    if (iStored > 0 && iStored == request.Invitees.Count)
                    {
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }

                if (response.Status.OperationStatus == ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success)
                {
                    foreach (DTO_Invitee invitee in request.Invitees)
                    {
                        this.SendInviteEmail(invitee, request.EmailMessage, userContext);
                    }
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region ReInvite

        /// <summary>
        /// Method to mark an invitation of the signed-in user as sent again, and email it again.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_ReInvite</returns>
        public Response_ReInvite ReInvite(Request_ReInvite request, ServiceRequest userContext)
        {
            Response_ReInvite response = new Response_ReInvite();
            try
            {
                InviteDAL inviteDAL = new InviteDAL();
                // The data part fills in the re-invited status when none is given.
                request.Invitee.Status = null;
                using (TransactionScope ts = new TransactionScope())
                {
                    if (inviteDAL.ReInvite(userContext.SignedInUserId, request.Invitee) > 0)          // UPDATE
                    {
                        ts.Complete();
                        response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                    }
                }

                if (response.Status.OperationStatus == ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success)
                {
                    this.SendInviteEmail(request.Invitee, null, userContext);
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region SendInviteEmail

        /// <summary>
        /// Send an invitation email to one invitee, with a link to the registration page, through
        /// the same frame as the other user emails. Returns false when sending is switched off or fails.
        /// </summary>
        private bool SendInviteEmail(DTO_Invitee invitee, string emailMessage, ServiceRequest userContext)
        {
            string inviter = userContext.userObject.FirstName + " " + userContext.userObject.LastName;
            StringBuilder strMessage = new StringBuilder();
            strMessage.AppendFormat("{0} has invited you to ValtaTo.", Helper.Encode(inviter, Helper.EncodeType.HTMLEncode));
            if (!String.IsNullOrEmpty(emailMessage))
            {
                strMessage.AppendFormat("<br /><br />{0}", Helper.ConvertBreaks(Helper.Encode(emailMessage, Helper.EncodeType.HTMLEncode)));
            }
            strMessage.AppendFormat("<br /><br /><a href='{0}/account/register.aspx'>Register</a> to join.",
                Helper.GetConfigurationAppSetting(Helper.AppSetting.ApplicationFullURL));

            return UserBL.SendUserEmail(invitee.EmailAddress, invitee.FirstName + " " + invitee.LastName,
                "ValtaTo - Invitation from " + inviter, strMessage.ToString());
        }

        #endregion
    }
}
