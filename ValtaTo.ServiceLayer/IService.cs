namespace ValtaTo.ServiceLayer
{
    /// <summary>
    /// The service that ServiceClient implements; nothing calls through it, so it declares no members.
    /// </summary>
    public interface IService
    {
    }
}
