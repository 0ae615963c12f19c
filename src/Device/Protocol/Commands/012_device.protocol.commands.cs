/*
 * Reduced command contract that only produces request bytes, with no response handling.
 */
namespace Device.Protocol.Commands
{
    public interface IEklzRequestSlim
    {
        byte[] GetRequest();
    }
}
