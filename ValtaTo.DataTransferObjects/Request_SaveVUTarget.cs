using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user's target for one measure of a visual unit.
    /// </summary>
    public class Request_SaveVUTarget
    {
        public int VisualUnitId { get; set; }
        public int MetaDataId { get; set; }
        public string AggregateFunction { get; set; }
        public int UserTargetId { get; set; }
        public Helper.TargetType TargetType { get; set; }
        public float TargetValue { get; set; }
    }
}
