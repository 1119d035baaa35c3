namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The id of the rubric saved.
    /// </summary>
    public class Response_SaveVURubric : ServiceResponse
    {
        public int RubricId { get; set; }
    }
}
