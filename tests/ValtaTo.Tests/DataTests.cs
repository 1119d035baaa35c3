/*
 * Tests the data-access classes for notifications, targets and visual unit details directly
 * against the database, with no service or page layer in between. Each test opens a
 * TransactionScope and never calls Complete, so disposing it at the end of the using block rolls
 * back every row the test wrote.
 */
using System;
using System.Linq;
using System.Transactions;
using ValtaTo.DataLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// The data part against the MariaDB of scripts/db.sh, where a fault shows only below the business
    /// layer. The tests run in a TransactionScope left uncompleted, so their rows are rolled back.
    /// </summary>
    public class DataTests
    {
        [Fact]
        public void NotificationListIsCappedByTop()
        {
            using (new TransactionScope())
            {
                NotificationDAL notifications = new NotificationDAL();
                // The count is taken first because the database already holds notifications; only
                // the increase can be checked.
                int before = notifications.GetNewNotificationCount(1);
                // Adding 501 notifications, one more than the list returns, lets the count go past
                // the cap while GetNotificationIds stops at 500.
                for (int i = 0; i < 501; i++)
                {
                    notifications.AddNewNotification(new DTO_Notification { CreatedOn = DateTime.Now, CreatedUserId = 2, NotificationType = Helper.NotificationType.AddNote });
                }
                // User 2 creates the notifications, yet user 1's new count grows by all 501.
                Assert.Equal(before + 501, notifications.GetNewNotificationCount(1));
                Assert.Equal(500, Helper.GetDataSetRowCount(notifications.GetNotificationIds(1)));
            }
        }

        [Fact]
        public void UserTargetUpdateLeavesOtherUsersTargets()
        {
            using (new TransactionScope())
            {
                TargetDAL targets = new TargetDAL();
                int targetId = targets.InsertTarget(new DTO_Target { TargetType = Helper.TargetType.StayUnder, TargetValue = 60f });
                // Users 1 and 2 get rows that differ only in UserId, so the update below has to be
                // narrowed by user to touch just one of them.
                foreach (int userId in new[] { 1, 2 })
                    targets.InsertUserVisualUnitTarget(new DTO_UserVisualUnitTarget { UserId = userId, VisualUnitId = 904, MetaDataId = 2, AggregateFunction = "Average", TargetId = targetId });
                // The update must report exactly one affected row, and user 2's row must still
                // point at the first targetId.
                Assert.Equal(1, targets.UpdateUserVisualUnitTarget(1, 904, 2, "Average", targetId + 1));
                Assert.Equal(targetId.ToString(), Helper.GetDataSetFieldValue(targets.GetUserVisualUnitTargetInfo(2, 904), "TargetId"));
            }
        }

        [Fact]
        public void VisualUnitDetailKeepsItsDisplayOrder()
        {
            using (new TransactionScope())
            {
                VisualUnitDetailDAL details = new VisualUnitDetailDAL();
                details.Create(new DDTO_VisualUnitDetailForPresentation { VisualUnitId = 905, MetaDataId = 1, AxisType = 'M', DisplayOrder = 3 });
                Assert.Equal(3, details.GetVisualUnitDetail(905).Single().DisplayOrder);
            }
        }

    }
}
