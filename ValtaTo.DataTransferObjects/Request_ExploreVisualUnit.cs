/*
 * Carries a request to explore a visual unit by its integer identifier, together with a
 * DTO_VisualUnit object.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Request_ExploreVisualUnit
    {
        private int visualUnitId; 
        public int VisualUnitId { get { return this.visualUnitId; } set { this.visualUnitId = value; } }
        private DTO_VisualUnit visualUnit; 
        public DTO_VisualUnit VisualUnit { get { return this.visualUnit; } set { this.visualUnit = value; } }
        public Request_ExploreVisualUnit()
        {
            // The property starts as a fresh instance, so a new request does not hold null here
            // unless a caller sets it.
            this.VisualUnit = new DTO_VisualUnit();
        }
    }
}
