/*
 * Plain data holder for one visual unit; the System import is only needed for the two DateTime
 * stamps.
 */
using System;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One VisualUnit row; ViewerType holds the int value of Helper.VisualUnitViewerType.
    /// </summary>
    public class DDTO_VisualUnitForPresentation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ViewerType { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Deleted is typed as a string here, not a bool.
        /// </summary>
        public string Deleted { get; set; }
        public string Preview { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime LastUpdatedOn { get; set; }
        public int RefreshInterval { get; set; }
    }
}
