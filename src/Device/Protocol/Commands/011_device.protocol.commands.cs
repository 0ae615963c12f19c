/*
 * Contract for one device command: builds request bytes, then consumes the response.
 */
namespace Device.Protocol.Commands
{
    public interface IEklzCommand
    {
        string ErrorMessage { get; }
        bool IsQuery { get; }
        byte[] GetRequest();
        void ProcessResponse(byte[] data);
    }
}
