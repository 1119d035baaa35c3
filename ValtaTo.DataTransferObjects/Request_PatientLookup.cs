namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Looks a patient and order up by any of its keys.
    /// </summary>
    public class Request_PatientLookup
    {
        public string PatientMRN { get; set; }
        public string AccessionNumber { get; set; }
        public int PatientKey { get; set; }
        public int FillerOrderKey { get; set; }
    }
}
