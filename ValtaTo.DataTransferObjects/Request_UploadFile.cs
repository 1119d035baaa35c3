namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Setters do no checks; if unset, ListenerId stays 0 and OriginalFileName null.
    /// </summary>
    public class Request_UploadFile
    {
		private int      i__ListenerId;
		private string   sk__OriginalFileName;

		public int ListenerId
		{
		    get  { return i__ListenerId; }
		    set  { i__ListenerId = value; }
		}

		public string OriginalFileName
		{
		    get  { return sk__OriginalFileName; }
		    set  { sk__OriginalFileName = value; }
		}
    }

}
