namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The table BuildVisualUnitData rendered, and its paging.
    /// </summary>
    public class DTO_BuildVisualUnitDataOutput
    {
        public bool IsSingleVU { get; set; }
        public string DataDisplayAsHtml { get; set; }
        public int TotalPages { get; set; }
        public int TotalRows { get; set; }
    }
}
