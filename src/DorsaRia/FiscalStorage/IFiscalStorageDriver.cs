using Device;

namespace DorsaRia.FiscalStorage
{
    public interface IFiscalStorageDriver
    {
        SoftwareDescription ReadSoftwareVersion();
        void WriteSerialNumber(string number);
        void ResetState();
        /// <summary>
        /// The password methods take EklzPassword, so its range check runs before any request is
        /// built.
        /// </summary>
        void OpenSession(EklzPassword technicalPassword);
        void ChangePassword(EklzPassword technicalPassword);
        void DeletePassword(EklzPassword technicalPassword);
        void WriteFirstDocumentNumber(uint number);
        /// <summary>
        /// The shift number is 16-bit; the document and FP numbers are 32-bit, matching the request
        /// widths.
        /// </summary>
        void WriteNextShiftNumber(ushort number);
        void WriteNextFpNumber(uint number);
        void WriteSettings(bool bOfdIsm, bool bLog);
        string ReadSerialNumber();
        FSState ReadState();
        void SendUpdateCommand();
        void SendUpdateEFNB1Command();
    }
}
