using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user's dashboard ids in their new order.
    /// </summary>
    public class Request_ReorderUserDashBoards
    {
        public List<int> DashBoardIds { get; set; }
    }
}
