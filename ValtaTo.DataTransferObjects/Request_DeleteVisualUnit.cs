/*
 * Carries a request to delete a visual unit: the dashboard and visual unit identifiers as
 * integers, plus a DeleteMode value from the helper type that selects how deletion proceeds.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Request_DeleteVisualUnit
    {
        private int dashBoardId; 
        public int DashBoardId { get { return this.dashBoardId; } set { this.dashBoardId = value; } }
        private int visualUnitId; 
        public int VisualUnitId { get { return this.visualUnitId; } set { this.visualUnitId = value; } }
        private ValtaTo.Utilities.Helper.DeleteMode mode; 
        public ValtaTo.Utilities.Helper.DeleteMode Mode { get { return this.mode; } set { this.mode = value; } }
    }
}
