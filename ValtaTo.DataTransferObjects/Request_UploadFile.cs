/*
 * Request data for an upload, a listener id and a file name, held in plain properties.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Request_UploadFile
    {
		private int      listenerId;
		private string   originalFileName;

		public int ListenerId
		{
		    get  { return listenerId; }
		    set  { listenerId = value; }
		}

		/// <summary>
		/// Setter stores any value, null included, without checks.
		/// </summary>
		public string OriginalFileName
		{
		    get  { return originalFileName; }
		    set  { originalFileName = value; }
		}
    }

}
