namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// DTO for Visual Unit Edit operations.
    /// </summary>
    public class Request_EditSaveVisualUnit
    {
        /// <summary>
        /// Set apart from VisualUnit; this class does not keep them matched.
        /// </summary>
        public int VisualUnitId { get; set; }
        public DTO_VisualUnit VisualUnit { get; set; }

        /// <summary>
        /// VisualUnit starts as an empty DTO_VisualUnit rather than null.
        /// </summary>
        public Request_EditSaveVisualUnit()
        {
            VisualUnit = new DTO_VisualUnit();
        }
    }

    /// <summary>
    /// DTO for Visual Unit Edit operations.
    /// </summary>
    public class Response_EditSaveVisualUnit : ServiceResponse
    {
        
    }
}
