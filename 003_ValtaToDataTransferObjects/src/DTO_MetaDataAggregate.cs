namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One aggregate function offered for a measure.
    /// </summary>
    public class DTO_MetaDataAggregate
    {
    }
}
