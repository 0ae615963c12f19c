/*
 * Declares a disposable unit of work over an Eklz device. It covers version and status queries,
 * serial number, initialization and activation, and report requests in string and binary form. It
 * also covers per-section sale, buy and refund records, discounts, charges, free text, password
 * handling, and closing documents and sessions.
 */
using System;
using Device.Protocol;
using Device.Protocol.Commands;
using Device.Protocol.Commands.WithKpk;

namespace Device.Driver
{
    /// <summary>
    /// Extends IDisposable, so a session can be scoped with a using block.
    /// </summary>
    public interface IEklzUnitOfWork : IDisposable
    {
        string GetVersion();


        EklzStatus1 GetStatus1();
        EklzStatus2 GetStatus2();

        

        void WriteSerialNumber(long number);
        void InitializeEklz();
        void InterruptReport();

        /// <summary>
        /// Reports come in two forms: these return a string, while the Bin variants further down
        /// return a BinReportDataReadResult.
        /// </summary>
        string RequestShiftResultReport(int shift);
        string RequestShiftsResultFullReport(int firstShift, int lastShift);
        string RequestShiftsResultConciseReport(int firstShift, int lastShift);
        string RequestShiftControlStrip(int shiftNumber);
        string RequestActivizationReport();

        string ReadReportData();

        /// <summary>
        /// Each operation record names a byte section and carries its quantity and sum as
        /// EklzQuantity and EklzSum values rather than raw numbers.
        /// </summary>
        void Sale(byte section, EklzQuantity quantity, EklzSum sum);
        void Buy(byte section, EklzQuantity quantity, EklzSum sum);
        void SaleRefund(byte section, EklzQuantity quantity, EklzSum sum);
        void BuyRefund(byte section, EklzQuantity quantity, EklzSum sum);

        void WriteCharge(EklzSum charge);

        void WriteDiscount(EklzSum discount);
        void CloseDocument(DateTime date, byte operCode);
        /// <summary>
        /// This overload adds a kpkValue; CloseSession below follows the same two-overload pattern.
        /// </summary>
        void CloseDocument(DateTime closeDate, byte operCode, long kpkValue);

        void CloseSession(DateTime date, byte operCode);
        void CloseSession(DateTime closeDate, byte operatorCode, long kpkValue);

        void WriteActivizationKpkNumber(long number);
        void Activize(Activiation activization);
        void ActivizeWithKpkValue(Activiation activization);

        BinReportDataReadResult RequestActivizationReportBin();
        BinReportDataReadResult RequestShiftControlStripBin(int shiftNumber);
        BinReportDataReadResult ReadReportDataBin();

        void OpenSession(EklzPassword techPassword);
        void ChangePassword(EklzPassword newPassword);
        void DeletePassword(EklzPassword techPassword);

        void SendUpdateCommand();

        /// <summary>
        /// The four sectioned text writers mirror the sectioned operations and take a byte section,
        /// while discount, charge and document text take only the string.
        /// </summary>
        void WriteSaleText(byte section, string text);
        void WriteBuyText(byte section, string text);
        void WriteSaleRefundText(byte section, string text);
        void WriteBuyRefundText(byte section, string text);
        void WriteDiscountText(string text);
        void WriteChargeText(string text);
        void WriteDocumentText(string text);
    }
}
