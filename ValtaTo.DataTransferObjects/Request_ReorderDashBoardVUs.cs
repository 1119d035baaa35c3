using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The visual unit ids of one dashboard in their new order.
    /// </summary>
    public class Request_ReorderDashBoardVUs
    {
        public int DashBoardId { get; set; }
        public List<int> VisualUnitIds { get; set; }
    }
}
