namespace Device.Driver
{
    public class EklzResponse
    {
        public byte ResultCode { get; private set; }
        public byte[] Body { get; private set; }

        public EklzResponse(byte resultCode, byte[] body)
        {
            ResultCode = resultCode;
            Body = body;
        }

        public bool IsSuccessful()
        {
            // An almost-full unit still completed the operation, so that code also counts as
            // success.
            return ResultCode == EklzErrors.OperationSuccessCode || ResultCode == EklzErrors.OperationSuccessButEklzIsAlmostFullCode;
        }
    }
}
