namespace DorsaRia.FiscalStorage
{
    /// <summary>
    /// What the status command reports: life phase, serial number, last document number and shift
    /// state.
    /// </summary>
    public class FSState
    {
        public byte LifetimeFlags { get; }
        public string SerialNumber { get; }
        public uint FDNumber { get; }
        public byte ShiftState { get; }

        public FSState(byte lifetimeFlags, string serialNumber, uint fdNumber, byte shiftState)
        {
            LifetimeFlags = lifetimeFlags;
            SerialNumber = serialNumber;
            FDNumber = fdNumber;
            ShiftState = shiftState;
        }
    }
}
