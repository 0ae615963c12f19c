namespace DorsaRia.FiscalStorage.Protocol.Commands
{
    public interface IPrinterRequest
    {
        byte CommandCode { get; }

        /// <summary>
        /// The command code, then the parameters.
        /// </summary>
        byte[] ToBytes();
    }
}
