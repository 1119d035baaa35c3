using System;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A target for a measure; TargetType is stored as its int value.
    /// </summary>
    public class DTO_Target
    {
        public int Id { get; set; }
        public Helper.TargetType TargetType { get; set; }
        public float TargetValue { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }
}
