/*
 * Empty subclass whose instances hold only the state ServiceResponse itself declares.
 */
namespace ValtaTo.DataTransferObjects
{
    public class Response_SetDrillThruSetDefaultForMeasure : ServiceResponse
    {
    }
}
