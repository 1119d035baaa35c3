/*
 * Exercises role dashboards and invitations through ServiceClient, signed in as the seeded Root
 * and Basic users. Root creates a dashboard, shares it with Basic's role and removes it again,
 * while the test checks what Root and Basic each see. Basic sends and resends an invitation, and
 * the test checks the mailbox and the invitee's status. The class uses no shared fixture, and
 * fresh names and addresses keep repeated runs apart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// Role dashboards and invitations, through ServiceClient with a signed-in seeded user. Each test works on dashboards of new names.
    /// </summary>
    public class DashBoardsTests
    {
        private const MessageStatus.StatusType Success = MessageStatus.StatusType.Success;

        /// <summary>
        /// Asserts success before returning the id, so a failed add stops the test here.
        /// </summary>
        private static int AddDashBoard(ServiceClient client, string name)
        {
            Response_AddNewDashBoard response = client.AddNewDashBoard(new Request_AddNewDashBoard { DashBoardName = name, DashBoardDescription = "test" });
            Assert.Equal(Success, response.Status.OperationStatus);
            return response.DashBoardId;
        }

        private static List<int> Ids(DataSet dataSet, string column)
        {
            // Reads one column from every row of the data set, converting each value with
            // Helper.ConvertToInt32.
            return Helper.GetDataSetRows(dataSet).Cast<DataRow>().Select(row => Helper.ConvertToInt32(row[column])).ToList();
        }

        private static List<int> UserDashBoardIds(ServiceClient client)
        {
            return Ids(client.GetUserDashBoards(new Request_GetUserDashBoards()).DashBoards, "DashBoardId");
        }

        [Fact]
        public void RoleDashBoardIsAddedToTheRoleUsersAndDeleted()
        {
            ServiceClient root = SignedIn.As(SignedIn.Root);
            int id = AddDashBoard(root, "Board " + Guid.NewGuid());
            ServiceClient basic = SignedIn.As(SignedIn.Basic);
            // The dashboard is shared with whatever role the seeded Basic user holds.
            int roleId = basic.SignedInUserContext.userObject.RoleId;
            Assert.Contains(roleId, Ids(root.GetRolesForDashBoard(new Request_GetRolesForDashBoard()).Roles, "Id"));
            // Before the share, the new dashboard must still be offered as addable to the role.
            Assert.Contains(id, Ids(root.GetRoleDashBoardsToAdd(new Request_GetRoleDashBoardsToAdd { RoleId = roleId }).DashBoards, "DashBoardId"));

            Assert.Equal(Success, root.AddRoleDashBoard(new Request_AddRoleDashBoard { RoleId = roleId, DashBoardId = id }).Status.OperationStatus);
            Assert.Contains(id, Ids(root.GetRoleDashBoards_Details(new Request_GetRoleDashBoards_Details { RoleId = roleId }).DashBoards, "DashBoardId"));
            Assert.DoesNotContain(id, Ids(root.GetRoleDashBoardsToAdd(new Request_GetRoleDashBoardsToAdd { RoleId = roleId }).DashBoards, "DashBoardId"));
            // Single requires exactly one row for the id in Basic's dashboards, and that row must
            // be marked ByRole.
            Assert.Equal("ByRole", basic.GetUserDashBoards(new Request_GetUserDashBoards()).DashBoards.Tables[0].Select("DashBoardId = " + id).Single()["ShareType"]);

            Assert.Equal(Success, root.DeleteRoleDashBoard(new Request_DeleteRoleDashBoard { RoleId = roleId, DashBoardId = id }).Status.OperationStatus);
            Assert.DoesNotContain(id, Ids(root.GetRoleDashBoards_Details(new Request_GetRoleDashBoards_Details { RoleId = roleId }).DashBoards, "DashBoardId"));
            // Deleting the share also removes the dashboard from the role user's own list.
            Assert.DoesNotContain(id, UserDashBoardIds(basic));
        }

        [Fact]
        public void InviteesAreSentListedAndReInvited()
        {
            ServiceClient client = SignedIn.As(SignedIn.Basic);
            // A fresh address of "i" plus 12 hex characters keeps the mailbox and the invitee list
            // free of earlier runs.
            DTO_Invitee invitee = new DTO_Invitee { FirstName = "Ann", LastName = "Lee", EmailAddress = "i" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.org" };
            Request_SendInvite request = new Request_SendInvite { EmailMessage = "Join us" };
            request.Invitees.Add(invitee);

            Assert.Equal(Success, client.SendInvite(request).Status.OperationStatus);
            // Single requires exactly one mail so far; the re-invite below brings the count to
            // two.
            Assert.Contains("Basic User has invited you", Mailbox.To(invitee.EmailAddress).Single());
            Assert.Equal("Invited", client.GetInvitees(new Request_GetInvitees()).Invitees.Single(i => i.EmailAddress == invitee.EmailAddress).Status);

            Assert.Equal(Success, client.ReInvite(new Request_ReInvite { Invitee = invitee }).Status.OperationStatus);
            Assert.Equal(2, Mailbox.To(invitee.EmailAddress).Count);
            Assert.Equal("Re-invited", client.GetInvitees(new Request_GetInvitees()).Invitees.Single(i => i.EmailAddress == invitee.EmailAddress).Status);
        }
    }
}
