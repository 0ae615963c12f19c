/*
 * Carries out each EKLZ device operation by building a command object and sending it through an
 * EklzCommandController that wraps the injected IEklzCommandWriter. Results come back in one of
 * two ways: from the command's own properties after the write, or from the returned EklzResponse.
 * Password operations get a longer timeout derived from the serial read timeout. Initialization
 * uses a fixed 100-second timeout and is followed by a baud-rate command. Binary report queries
 * turn the two "no requested data" result codes into an empty result instead of an error. Text
 * writes check the response and throw EklzException on failure.
 */
using System;
using Device.Protocol;
using Device.Protocol.Commands;
using Device.Protocol.Commands.WithKpk;
using Infrastructure;

namespace Device.Driver
{
    public class EklzUnitOfWork : IEklzUnitOfWork
    {
        /// <summary>
        /// Scales the port read timeout for password operations; for example, a ReadTimeout of 2000
        /// gives 10000, in the same units as ReadTimeout.
        /// </summary>
        public static readonly int PasswordOpertionTimeoutMultiplier = 5;

        /// <summary>
        /// The same writer is wrapped by _commandController, called directly by SendUpdateCommand,
        /// and read for BaudRate by InitializeEklz.
        /// </summary>
        private readonly IEklzCommandWriter _commandWriter;
        private readonly SerialPortSettings _settings;
        private readonly EklzCommandController _commandController;

        /// <summary>
        /// Used by OpenSession, ChangePassword and DeletePassword. It is recomputed from _settings
        /// on every read rather than cached in the constructor.
        /// </summary>
        public int PasswordOperationTimeout
        {
            get { return _settings.ReadTimeout*PasswordOpertionTimeoutMultiplier; }
        }

        public EklzUnitOfWork(IEklzCommandWriter commandWriter, SerialPortSettings settings)
        {
            _commandWriter = commandWriter;
            _settings = settings;
            // The controller shares the writer passed in, so both paths go to the same port.
            _commandController = new EklzCommandController(commandWriter);
        }

        /// <summary>
        /// Disposes the writer handed to the constructor, so this object owns it; neither the
        /// writer nor this instance can be used afterwards.
        /// </summary>
        public void Dispose()
        {
            _commandWriter.Dispose();
        }

        /// <summary>
        /// Query methods rely on WriteCommand to fill the command's properties from the reply;
        /// those properties are read only after the write returns.
        /// </summary>
        public string GetVersion()
        {
            var command = new GetVersionCommand();
            _commandController.WriteCommand(command);
            return command.Version;
        }

        public void WriteSerialNumber(long number)
        {
            _commandController.WriteCommand(new WriteSerialNumberCommand(number));
        }

        /// <summary>
        /// Copies the five reply fields into an EklzStatus1 so callers do not hold the command
        /// object.
        /// </summary>
        public EklzStatus1 GetStatus1()
        {
            var command = new GetStatus1Command();
            _commandController.WriteCommand(command);
            return new EklzStatus1(
                command.StatusCode,
                command.DateTime,
                command.EklzNumber,
                command.DocumentTotal,
                command.KpkNumber);
        }

        public EklzStatus2 GetStatus2()
        {
            var command = new GetStatus2Command();
            _commandController.WriteCommand(command);
            return new EklzStatus2(
                command.SessionNumber,
                command.SaleTotal,
                command.BuyTotal,
                command.SaleRefundTotal,
                command.BuyRefundTotal);
        }

        public void InterruptReport()
        {
            _commandController.WriteCommand(new InterruptReportCommand());
        }

        /// <summary>
        /// Returns only the command's KKMType field, not a report body.
        /// </summary>
        public string RequestShiftResultReport(int shift)
        {
            var command = new RequestShiftResultReportCommand(shift);
            _commandController.WriteCommand(command);
            return command.KKMType;
        }

        /// <summary>
        /// Unlike the shift result requests, this returns the command's ReportData.
        /// </summary>
        public string RequestShiftControlStrip(int shiftNumber)
        {
            var command = new RequestShiftControlStripCommand(shiftNumber);
            _commandController.WriteCommand(command);
            return command.ReportData;
        }

        /// <summary>
        /// Full and Concise build the same command type over the shift range firstShift..lastShift
        /// and differ only in the factory used.
        /// </summary>
        public string RequestShiftsResultFullReport(int firstShift, int lastShift)
        {
            var command = RequestShiftsResultsReportCommand.Full(firstShift, lastShift);
            _commandController.WriteCommand(command);
            return command.KKMType;
        }

        public string RequestShiftsResultConciseReport(int firstShift, int lastShift)
        {
            var command = RequestShiftsResultsReportCommand.Concise(firstShift, lastShift);
            _commandController.WriteCommand(command);
            return command.KKMType;
        }

        public string RequestActivizationReport()
        {
            var command = new RequestActivizationReportCommand();
            _commandController.WriteCommand(command);
            return command.ReportData;
        }
        
        /// <summary>
        /// Reads the command's ReportData after the write; RequestActivizationReport and
        /// RequestShiftControlStrip also return ReportData.
        /// </summary>
        public string ReadReportData()
        {
            var command = new RequestReportDataCommand();
            _commandController.WriteCommand(command);
            return command.ReportData;
        }

        /// <summary>
        /// Sale, Buy and their refunds take the same section, quantity and sum arguments and differ
        /// only in the command type. The response is not inspected here.
        /// </summary>
        public void Sale(byte section, EklzQuantity quantity, EklzSum sum)
        {
            var command = new SaleCommand(section, quantity, sum);
            _commandController.WriteCommand(command);
        }

        public void Buy(byte section, EklzQuantity quantity, EklzSum sum)
        {
            var command = new BuyCommand(section, quantity, sum);
            _commandController.WriteCommand(command);
        }

        public void SaleRefund(byte section, EklzQuantity quantity, EklzSum sum)
        {
            var command = new SaleRefundCommand(section, quantity, sum);
            _commandController.WriteCommand(command);
        }

        public void BuyRefund(byte section, EklzQuantity quantity, EklzSum sum)
        {
            var command = new BuyRefundCommand(section, quantity, sum);
            _commandController.WriteCommand(command);
        }

        public void WriteCharge(EklzSum charge)
        {
            var command = new ChargeCommand(charge);
            _commandController.WriteCommand(command);
        }

        public void WriteDiscount(EklzSum discount)
        {
            var command = new DiscoundCommand(discount);
            _commandController.WriteCommand(command);
        }

        /// <summary>
        /// Without a KPK value this sends CloseDocumentCommand; the overload below sends the
        /// WithKpk variant carrying kpkValue.
        /// </summary>
        public void CloseDocument(DateTime date, byte operCode)
        {
            var command = new CloseDocumentCommand(date, operCode);
            _commandController.WriteCommand(command);
        }

        public void CloseDocument(DateTime closeDate, byte operCode, long kpkValue)
        {
            var command = new CloseDocumentWithKpkCommand(closeDate, operCode, kpkValue);
            _commandController.WriteCommand(command);
        }

        /// <summary>
        /// CloseSession mirrors CloseDocument: a plain shift-close command, plus an overload that
        /// adds a KPK value.
        /// </summary>
        public void CloseSession(DateTime date, byte operCode)
        {
            var command = new CloseShiftCommand(date, operCode);
            _commandController.WriteCommand(command);
        }

        public void CloseSession(DateTime closeDate, byte operatorCode, long kpkValue)
        {
            var command = new CloseShiftWithKpkCommand(closeDate, operatorCode, kpkValue);
            _commandController.WriteCommand(command);
        }

        public void Activize(Activiation activization)
        {
            var command = new ActivizationCommand(activization);
            _commandController.WriteCommand(command);
        }

        /// <summary>
        /// Same Activiation input as Activize, but sent as the WithKpk command.
        /// </summary>
        public void ActivizeWithKpkValue(Activiation activization)
        {
            var command = new ActivizationWithKpkCommand(activization);
            _commandController.WriteCommand(command);
        }

        public void WriteActivizationKpkNumber(long number)
        {
            _commandController.WriteCommand(new WriteKPKNumberCommand(number));
        }

        /// <summary>
        /// A successful initialization is followed by SetBaudRate using the writer's current
        /// BaudRate. If initialization throws, the baud-rate command is never sent.
        /// </summary>
        public void InitializeEklz()
        {
            try
            {
                // Uses a fixed 100-second timeout instead of the settings-derived timeouts used
                // elsewhere.
                _commandController.WriteCommand(new InitializeEklzCommand(), 100.Seconds());
            }
            catch (EklzException ex)
            {
                // For an incorrect-format-or-parameters error, the message gets a line telling the
                // user to check the ЦТО password in program settings, and the original exception
                // is kept as the inner exception. Other EklzExceptions are rethrown with "throw;",
                // which keeps their stack trace; other exception types are not caught.
                if (EklzErrors.IsIncorrectFormatOrParametersError(ex.ErrorCode))
                {
                    throw new EklzException("{0}{1}Проверьте пароль ЦТО в настройках программы!".F(ex.Message, Environment.NewLine), ex);
                }
                throw;
            }

            // Sent only after InitializeEklzCommand has returned without throwing.
            _commandController.WriteCommand(new SetBaudRateCommand(_commandWriter.BaudRate));
        }

        /// <summary>
        /// Applies the same error mapping as InitializeEklz, but with PasswordOperationTimeout
        /// instead of a fixed timeout.
        /// </summary>
        public void OpenSession(EklzPassword techPassword)
        {
            try
            {
                _commandController.WriteCommand(new OpenSessionCommand(techPassword), PasswordOperationTimeout);
            }
            catch (EklzException ex)
            {
                if (EklzErrors.IsIncorrectFormatOrParametersError(ex.ErrorCode))
                {
                    throw new EklzException("{0}{1}Проверьте пароль ЦТО в настройках программы!".F(ex.Message, Environment.NewLine), ex);
                }
                throw;
            }
        }

        public void ChangePassword(EklzPassword newPassword)
        {
            _commandController.WriteCommand(new ChangePasswordCommand(newPassword), PasswordOperationTimeout);
        }

        public void DeletePassword(EklzPassword techPassword)
        {
            _commandController.WriteCommand(new DeletePasswordCommand(techPassword), PasswordOperationTimeout);
        }

        /// <summary>
        /// Bypasses the controller and writes a single raw byte with
        /// DriverConstants.ModificationCommandAttempts attempts. Every exception is caught and
        /// discarded, so the method returns normally whether or not the write succeeded.
        /// </summary>
        public void SendUpdateCommand()
        {
            try
            {
                _commandWriter.WriteCommand(
                    new byte[]
                        {
                            60
                        },
                    DriverConstants.ModificationCommandAttempts);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Arbitrary text is bound to an operation by that command's CommandCode plus a section.
        /// The response is checked, and a failure throws EklzException carrying the device result
        /// code and a section-specific message.
        /// </summary>
        public void WriteSaleText(byte section, string text)
        {
            var response = _commandController.WriteCommand(new WriteArbitraryTextCommand(SaleCommand.CommandCode, section,
                                          text));
            CheckAndThrowOnError(response, "Не удалось записть текст продажи для секции {0}".F(section));
        }

        public void WriteBuyText(byte section, string text)
        {
            var response = _commandController.WriteCommand(new WriteArbitraryTextCommand(BuyCommand.CommandCode, section,
                                          text));
            CheckAndThrowOnError(response, "Не удалось записть текст покупки для секции {0}".F(section));
        }

        public void WriteSaleRefundText(byte section, string text)
        {
            var response = _commandController.WriteCommand(new WriteArbitraryTextCommand(SaleRefundCommand.CommandCode,
                                          section, text));
            CheckAndThrowOnError(response, "Не удалось записть текст возврата продажи для секции {0}".F(section));
        }

        public void WriteBuyRefundText(byte section, string text)
        {
            var response = _commandController.WriteCommand(new WriteArbitraryTextCommand(BuyRefundCommand.CommandCode,
                                          section, text));
            CheckAndThrowOnError(response, "Не удалось записть текст возврата покупки для секции {0}".F(section));
        }

        /// <summary>
        /// Discount, charge and document texts are not per-section, so the section argument is
        /// always 0.
        /// </summary>
        public void WriteDiscountText(string text)
        {
            var response = _commandController.WriteCommand(new WriteArbitraryTextCommand(DiscoundCommand.CommandCode, 0,
                                          text));
            CheckAndThrowOnError(response, "Не удалось записть текст скидки");
        }

        public void WriteChargeText(string text)
        {
            var response = _commandController.WriteCommand(new WriteArbitraryTextCommand(ChargeCommand.CommandCode, 0, text));
            CheckAndThrowOnError(response, "Не удалось записть текст надбавки");
        }

        public void WriteDocumentText(string text)
        {
            var response = _commandController.WriteCommand(new WriteArbitraryTextCommand(CloseDocumentCommand.CommandCode, 0,
                                          text));
            CheckAndThrowOnError(response, "Не удалось записть текст документа");
        }

        /// <summary>
        /// If the result code is either "no requested data" code, this returns a result whose flag
        /// is true and whose body is an empty array, without throwing. Any other failing code
        /// throws; success returns the flag as false with the response body.
        /// </summary>
        public BinReportDataReadResult RequestActivizationReportBin()
        {
            var command = new RequestBinActivizationReportQuery();
            var response = _commandController.WriteCommand(command);
            if (response.ResultCode == EklzErrors.NoRequestedDataErrorCode
                || response.ResultCode == EklzErrors.NoRequestedDataButEklzIsAlmostFullErrorCode
                ) {
                return new BinReportDataReadResult(true, new byte[0]);
            }

            CheckAndThrowOnError(response, "Ошибка запроса итога активизации");
            return new BinReportDataReadResult(false, response.Body);
        }

        /// <summary>
        /// Same no-data handling as RequestActivizationReportBin; the error message includes
        /// shiftNumber.
        /// </summary>
        public BinReportDataReadResult RequestShiftControlStripBin(int shiftNumber)
        {
            var command = new RequestBinShiftControlStripQuery(shiftNumber);
            var response = _commandController.WriteCommand(command);

            if (response.ResultCode == EklzErrors.NoRequestedDataErrorCode
                || response.ResultCode == EklzErrors.NoRequestedDataButEklzIsAlmostFullErrorCode
                ) {
                return new BinReportDataReadResult(true, new byte[0]);
            }

            CheckAndThrowOnError(response, "Ошибка запроса контрольной ленты {0} смены".F(shiftNumber));
            return new BinReportDataReadResult(false, response.Body);
        }

        /// <summary>
        /// Same no-data handling as the other binary queries; on success the body is the raw report
        /// data.
        /// </summary>
        public BinReportDataReadResult ReadReportDataBin()
        {
            var command = new RequestBinReportDataQuery();
            var response = _commandController.WriteCommand(command);

            if (response.ResultCode == EklzErrors.NoRequestedDataErrorCode
                || response.ResultCode == EklzErrors.NoRequestedDataButEklzIsAlmostFullErrorCode
                ) {
                return new BinReportDataReadResult(true, new byte[0]);
            }

            CheckAndThrowOnError(response, "Ошибка чтения данных отчета");
            return new BinReportDataReadResult(false, response.Body);
        }

        /// <summary>
        /// Throws whenever IsSuccessful is false, converting ResultCode to int so callers can
        /// inspect it through EklzException; on success it does nothing.
        /// </summary>
        private void CheckAndThrowOnError(EklzResponse response, string errorMessage)
        {
            if (!response.IsSuccessful()) {
                throw new EklzException((int) response.ResultCode, errorMessage);
            }
        }
    }
}
