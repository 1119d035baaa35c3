using System;
using System.Data;
using System.Linq;
using System.Transactions;
using ValtaTo.DataLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// The data part against the MariaDB of scripts/db.sh, one test per DAL class a job uses. Tests
    /// that write run in a TransactionScope left uncompleted, so their rows are rolled back.
    /// </summary>
    public class DataTests
    {
        [Fact]
        public void DashBoardInsertIsReadBackByItsIdentityAndCounted()
        {
            using (new TransactionScope())
            {
                DashBoardDAL dashBoard = new DashBoardDAL { Name = "Data test board", UserId = 1, Deleted = "N", DashBoardGuid = Guid.NewGuid().ToString(), CreatedOn = DateTime.Now, LastUpdatedOn = DateTime.Now };
                int id = dashBoard.CreateNewDashBoard();
                Assert.Equal("Data test board", Helper.GetDataSetFieldValue(new DashBoardDAL().GetDashBoard(id), "Name"));
                Assert.True(new DashBoardDAL().DashBoardNameExists(0, "Data test board"));
                Assert.False(new DashBoardDAL().DashBoardNameExists(id, "Data test board"));
            }
        }

        [Fact]
        public void VisualUnitIsAddedToADashBoard()
        {
            using (new TransactionScope())
            {
                DashBoardDetailDAL detail = new DashBoardDetailDAL { DashBoardId = 900, VisualUnitId = 901, DisplayOrder = 10 };
                Assert.False(detail.IsVisualUnitPresentInDashBoard());
                Assert.True(detail.AddVisualUnitToDashBoard() > 0);
                Assert.True(detail.IsVisualUnitPresentInDashBoard());
            }
        }

        [Fact]
        public void DashBoardNotesAreCountedForTheGroup()
        {
            using (new TransactionScope())
            {
                new DashBoardNoteDAL { DashBoardId = 902, UserId = 1, Note = "note", Deleted = "N", CreatedOn = DateTime.Now, LastUpdatedOn = DateTime.Now }.CreateNewNote();
                DataSet counts = new DashBoardNoteDAL().GetSpecificDashBoardNotes("902", 1);
                Assert.Equal("1", Helper.GetDataSetFieldValue(counts, "NotesCount"));
            }
        }

        [Fact]
        public void UserDashBoardLinkIsFound()
        {
            using (new TransactionScope())
            {
                new UserDashBoardDAL { UserId = 2, DashBoardId = 903, DisplayOrder = 10, ShareType = "Shared", SharedBy = 1, SharedOn = DateTime.Now }.AddUserDashBoard();
                Assert.True(new UserDashBoardDAL().ReferenceFound_DeleteUserDashBoards(903));
            }
        }

        [Fact]
        public void InviteIsSentAndListedWithItsGuid()
        {
            using (new TransactionScope())
            {
                Guid guid = Guid.NewGuid();
                new InviteDAL().SendInvite(1, new DAL_Invitee { EmailAddress = "colleague@example.org", EmailGuid = guid });
                Assert.Contains(new InviteDAL().GetInvitees(1), i => i.EmailGuid == guid && i.Status == "Invited");
                Assert.Equal(1, new InviteDAL().ReInvite(1, new DAL_Invitee { EmailAddress = "colleague@example.org" }));
            }
        }

        [Fact]
        public void NotificationListIsCappedByTop()
        {
            using (new TransactionScope())
            {
                NotificationDAL notifications = new NotificationDAL();
                int before = notifications.GetNewNotificationCount(1);
                for (int i = 0; i < 501; i++)
                {
                    notifications.AddNewNotification(new DTO_Notification { CreatedOn = DateTime.Now, CreatedUserId = 2, NotificationType = Helper.NotificationType.AddNote });
                }
                Assert.Equal(before + 501, notifications.GetNewNotificationCount(1));
                Assert.Equal(500, Helper.GetDataSetRowCount(notifications.GetNotificationIds(1)));
            }
        }

        [Fact]
        public void MetaDataValuesAndProvidersAreFoundByPartialText()
        {
            MetaDataDAL metaData = new MetaDataDAL();
            Assert.Equal(new[] { "Inpatient", "Outpatient" }, metaData.GetMetaDataValueList(4, Helper.HLMetaDataValueType.Default, "patient").Select(v => v.Value));
            Assert.Equal("Eva Lindqvist", metaData.GetProviders("lind").Single().FullName);
        }

        [Fact]
        public void RubricRangeIsStoredWithItsCondition()
        {
            using (new TransactionScope())
            {
                int rubricId = new RubricDAL().AddNewRubric(new DTO_Rubric { Name = "Turnaround", UserId = 1, MetaDataId = 2, DataType = Helper.HLDataType.HLDuration, AggregateFunction = Helper.HLAggregateFunction.Average });
                new RubricDAL().AddNewRubricRange(new DTO_RubricDetail { RubricId = rubricId, RangeName = "Slow", RangeType = Helper.RubricRangeType.Higher, Condition = ">", LowValue = 60f });
                DataSet detail = new RubricDAL().GetRubricDetail(rubricId);
                Assert.Equal(">", Helper.GetDataSetFieldValue(detail, "Condition"));
                Assert.Equal(DBNull.Value, detail.Tables[0].Rows[0]["HighValue"]);
            }
        }

        [Fact]
        public void UserTargetUpdateLeavesOtherUsersTargets()
        {
            using (new TransactionScope())
            {
                TargetDAL targets = new TargetDAL();
                int targetId = targets.InsertTarget(new DTO_Target { TargetType = Helper.TargetType.StayUnder, TargetValue = 60f });
                foreach (int userId in new[] { 1, 2 })
                    targets.InsertUserVisualUnitTarget(new DTO_UserVisualUnitTarget { UserId = userId, VisualUnitId = 904, MetaDataId = 2, AggregateFunction = "Average", TargetId = targetId });
                Assert.Equal(1, targets.UpdateUserVisualUnitTarget(1, 904, 2, "Average", targetId + 1));
                Assert.Equal(targetId.ToString(), Helper.GetDataSetFieldValue(targets.GetUserVisualUnitTargetInfo(2, 904), "TargetId"));
            }
        }

        [Fact]
        public void UserVisualUnitIsInsertedThenUpdated()
        {
            using (new TransactionScope())
            {
                UserVisualUnitDAL userVisualUnit = new UserVisualUnitDAL { UserId = 1, VisualUnitId = 905 };
                Assert.True(userVisualUnit.UpdateUserVisualUnit() > 0);
                userVisualUnit.ViewerType = 4;
                Assert.Equal(1, userVisualUnit.UpdateUserVisualUnit());
                Assert.Equal("4", Helper.GetDataSetFieldValue(new UserVisualUnitDAL().GetSpecificUserVisualUnitInfo(1, 905), "ViewerType"));
            }
        }

        [Fact]
        public void VisualUnitAndItsDetailAreReadBackWithMetaData()
        {
            using (new TransactionScope())
            {
                int id = new VisualUnitDAL().Create(new DDTO_VisualUnitForPresentation { Name = "Exams", ViewerType = 1, UserId = 1, Deleted = "N", Preview = "N" });
                Assert.True(new VisualUnitDAL().GetVisualUnit(id).CreatedOn > DateTime.MinValue);
                new VisualUnitDetailDAL().Create(new DDTO_VisualUnitDetailForPresentation { VisualUnitId = id, MetaDataId = 5, AxisType = 'X', MetaDataBinId = 1, DisplayOrder = 1 });
                DDTO_VisualUnitDetailForPresentation detail = new VisualUnitDetailDAL().GetVisualUnitDetail(id).Single();
                Assert.Equal("Exam Date", detail.MetaData.FieldName);
                Assert.Equal("Year", detail.MetaDataBinName);
            }
        }

        [Fact]
        public void CustomerChainAndListenersAreReadOnTheCustomerConnection()
        {
            CustomerDAL customer = new CustomerDAL();
            int customerId = customer.IsValidCustomer("6f1c2a4e-0b1d-4c55-9a61-3c2f8d5e7a01");
            int siteId = customer.IsValidSite("0d8e5b7a-2c44-4e1f-8b3d-9a7c6e5f4d02", customerId);
            Assert.Equal(1, customer.IsValidServer("a3b9c1d7-5e2f-4a60-b8c4-1d2e3f4a5b03", siteId));
            Assert.Equal(-1, customer.IsValidSite("0d8e5b7a-2c44-4e1f-8b3d-9a7c6e5f4d02", -1));
            Assert.Equal(2, Helper.GetDataSetRowCount(customer.GetListeners("6f1c2a4e-0b1d-4c55-9a61-3c2f8d5e7a01", "Y")));
        }

        [Fact]
        public void ListenerUploadedFileIsAddedAndDeletedInOneScope()
        {
            ListenerDAL listener = new ListenerDAL();
            int uploadFileId;
            using (TransactionScope ts = new TransactionScope())
            {
                uploadFileId = listener.AddNewUploadFile(new DTO_UploadFile { UserId = 1, ListenerId = 2, OriginalFileName = "exams.csv", OriginalFileModifiedDate = DateTime.Now, LoadFileName = "valtato_1.csv" });
                Assert.Equal("valtato_1.csv", Helper.GetDataSetFieldValue(listener.GetUploadedFile(2, uploadFileId), "LoadFileName"));
                Assert.Equal(1, listener.DeleteUploadFile(2, uploadFileId));
                ts.Complete();
            }
            Assert.Equal(0, Helper.GetDataSetRowCount(listener.GetUploadedFile(2, uploadFileId)));
            Assert.Equal("2", Helper.GetDataSetFieldValue(listener.GetLatestProcessInfo(2), "LoadNumber"));
        }
    }
}
