namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Collapses ("Y") or expands ("N") one visual unit for the signed-in user.
    /// </summary>
    public class Request_SetUserVisualUnit_Collapsed
    {
        public int VisualUnitId { get; set; }
        public string Collapsed { get; set; }
    }
}
