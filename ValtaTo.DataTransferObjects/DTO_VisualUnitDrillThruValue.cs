/*
 * Holds a metadata id, a metadata bin id and a filter string as plain settable properties with no
 * checks.
 */
namespace ValtaTo.DataTransferObjects
{
    public class DTO_VisualUnitDrillThruValue
    {
        public int MetaDataId
        {
            get;
            set;
        }
        public int MetaDataBinId
        {
            get;
            set;
        }
        public string FilterValue
        {
            get;
            set;
        }
    }
}
