namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Links a user's measure in a visual unit to a target.
    /// </summary>
    public class DTO_UserVisualUnitTarget
    {
        public int UserId { get; set; }
        public int VisualUnitId { get; set; }
        public int MetaDataId { get; set; }
        public string AggregateFunction { get; set; }
        public int TargetId { get; set; }
    }
}
