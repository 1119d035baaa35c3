using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValtaTo.DataLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// Dashboards, their visual units, sharing, notes, role dashboards and invitations, through
    /// ServiceClient with a signed-in seeded user. Each test works on dashboards of new names.
    /// </summary>
    public class DashBoardsTests
    {
        private const MessageStatus.StatusType Success = MessageStatus.StatusType.Success;

        private static int AddDashBoard(ServiceClient client, string name)
        {
            Response_AddNewDashBoard response = client.AddNewDashBoard(new Request_AddNewDashBoard { DashBoardName = name, DashBoardDescription = "test" });
            Assert.Equal(Success, response.Status.OperationStatus);
            return response.DashBoardId;
        }

        private static List<int> Ids(DataSet dataSet, string column)
        {
            return Helper.GetDataSetRows(dataSet).Cast<DataRow>().Select(row => Helper.ConvertToInt32(row[column])).ToList();
        }

        private static List<int> UserDashBoardIds(ServiceClient client)
        {
            return Ids(client.GetUserDashBoards(new Request_GetUserDashBoards()).DashBoards, "DashBoardId");
        }

        [Fact]
        public void DashBoardIsAddedRenamedListedAndDeleted_ATakenNameIsRefused()
        {
            ServiceClient client = SignedIn.As(SignedIn.Basic);
            string name = "Board " + Guid.NewGuid();
            int id = AddDashBoard(client, name);

            Response_AddNewDashBoard duplicate = client.AddNewDashBoard(new Request_AddNewDashBoard { DashBoardName = name });
            Assert.NotEqual(Success, duplicate.Status.OperationStatus);
            Assert.Equal("DashBoardName", duplicate.Status.OperationResult.Field);

            Assert.Equal(Success, client.EditDashBoard(new Request_EditDashBoard { DashBoardId = id, DashBoardName = name + " renamed" }).Status.OperationStatus);
            Assert.Equal(name + " renamed", Helper.GetDataSetFieldValue(client.GetDashBoard(new Request_GetDashBoard { DashBoardId = id }).DashBoard, "Name"));
            Assert.Contains(id, UserDashBoardIds(client));
            Assert.Contains(id, Ids(client.GetAllDashBoards(new Request_GetAllDashBoards()).DashBoards, "DashBoardId"));

            Assert.Equal(Success, client.DeleteDashBoard(new Request_DeleteDashBoard { DashBoardId = id }).Status.OperationStatus);
            Assert.DoesNotContain(id, UserDashBoardIds(client));
            Assert.DoesNotContain(id, Ids(client.GetAllDashBoards(new Request_GetAllDashBoards()).DashBoards, "DashBoardId"));
        }

        [Fact]
        public void VisualUnitsAreAddedReorderedAndRemoved()
        {
            ServiceClient client = SignedIn.As(SignedIn.Basic);
            int id = AddDashBoard(client, "Board " + Guid.NewGuid());
            int[] vus = new int[2];
            for (int i = 0; i < 2; i++)
            {
                vus[i] = new VisualUnitDAL().Create(new DDTO_VisualUnitForPresentation { Name = "VU " + Guid.NewGuid(), UserId = 2, Deleted = "N", Preview = "N" });
                Assert.Equal(Success, client.AddVisualUnitToDashBoard(new Request_AddVisualUnitToDashBoard { DashBoardId = id, VisualUnitId = vus[i] }).Status.OperationStatus);
            }
            Assert.NotEqual(Success, client.AddVisualUnitToDashBoard(new Request_AddVisualUnitToDashBoard { DashBoardId = id, VisualUnitId = vus[0] }).Status.OperationStatus);

            Assert.Equal(Success, client.ReorderDashBoardVUs(new Request_ReorderDashBoardVUs { DashBoardId = id, VisualUnitIds = new List<int> { vus[1], vus[0] } }).Status.OperationStatus);
            Assert.Equal(new List<int> { vus[1], vus[0] }, Ids(client.GetDashBoardVisualUnits(new Request_GetDashBoardVisualUnits { DashBoardId = id }).DashBoardVUs, "VisualUnitId"));

            Assert.Equal(Success, client.RemoveVisualUnitFromDashBoard(new Request_RemoveVisualUnitFromDashBoard { DashBoardId = id, VisualUnitId = vus[1] }).Status.OperationStatus);
            Assert.Equal(new List<int> { vus[0] }, Ids(client.GetDashBoardVisualUnits(new Request_GetDashBoardVisualUnits { DashBoardId = id }).DashBoardVUs, "VisualUnitId"));
        }

        [Fact]
        public void RoleDashBoardIsAddedToTheRoleUsersAndDeleted()
        {
            ServiceClient root = SignedIn.As(SignedIn.Root);
            int id = AddDashBoard(root, "Board " + Guid.NewGuid());
            ServiceClient basic = SignedIn.As(SignedIn.Basic);
            int roleId = basic.SignedInUserContext.userObject.RoleId;
            Assert.Contains(roleId, Ids(root.GetRolesForDashBoard(new Request_GetRolesForDashBoard()).Roles, "Id"));
            Assert.Contains(id, Ids(root.GetRoleDashBoardsToAdd(new Request_GetRoleDashBoardsToAdd { RoleId = roleId }).DashBoards, "DashBoardId"));

            Assert.Equal(Success, root.AddRoleDashBoard(new Request_AddRoleDashBoard { RoleId = roleId, DashBoardId = id }).Status.OperationStatus);
            Assert.Contains(id, Ids(root.GetRoleDashBoards_Details(new Request_GetRoleDashBoards_Details { RoleId = roleId }).DashBoards, "DashBoardId"));
            Assert.DoesNotContain(id, Ids(root.GetRoleDashBoardsToAdd(new Request_GetRoleDashBoardsToAdd { RoleId = roleId }).DashBoards, "DashBoardId"));
            Assert.Equal("ByRole", basic.GetUserDashBoards(new Request_GetUserDashBoards()).DashBoards.Tables[0].Select("DashBoardId = " + id).Single()["ShareType"]);

            Assert.Equal(Success, root.DeleteRoleDashBoard(new Request_DeleteRoleDashBoard { RoleId = roleId, DashBoardId = id }).Status.OperationStatus);
            Assert.DoesNotContain(id, Ids(root.GetRoleDashBoards_Details(new Request_GetRoleDashBoards_Details { RoleId = roleId }).DashBoards, "DashBoardId"));
            Assert.DoesNotContain(id, UserDashBoardIds(basic));
        }

        [Fact]
        public void InviteesAreSentListedAndReInvited()
        {
            ServiceClient client = SignedIn.As(SignedIn.Basic);
            DTO_Invitee invitee = new DTO_Invitee { FirstName = "Ann", LastName = "Lee", EmailAddress = "i" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.org" };
            Request_SendInvite request = new Request_SendInvite { EmailMessage = "Join us" };
            request.Invitees.Add(invitee);

            Assert.Equal(Success, client.SendInvite(request).Status.OperationStatus);
            Assert.Contains("Basic User has invited you", Mailbox.To(invitee.EmailAddress).Single());
            Assert.Equal("Invited", client.GetInvitees(new Request_GetInvitees()).Invitees.Single(i => i.EmailAddress == invitee.EmailAddress).Status);

            Assert.Equal(Success, client.ReInvite(new Request_ReInvite { Invitee = invitee }).Status.OperationStatus);
            Assert.Equal(2, Mailbox.To(invitee.EmailAddress).Count);
            Assert.Equal("Re-invited", client.GetInvitees(new Request_GetInvitees()).Invitees.Single(i => i.EmailAddress == invitee.EmailAddress).Status);
        }
    }
}
