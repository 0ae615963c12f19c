/*
 * Sends commands to a fiscal storage device over a serial link and returns the raw or parsed
 * replies. Each public operation builds a request, and the private Send overloads serialize it and
 * pass it through the single FSConnection with a timeout chosen per command. The first byte of
 * each reply is checked for a result code before any response class parses the bytes. A failing
 * code becomes an FSErrorException whose text comes from the static description table. Dispose
 * releases the shared connection.
 */
using Device;
using Device.Driver;
using Device.Protocol;
using Infrastructure;
using LinqBridge;
using DorsaRia.FiscalStorage.Protocol;
using DorsaRia.FiscalStorage.Protocol.Commands;
using DorsaRia.FiscalStorage.Protocol.Commands.Requests;
using DorsaRia.FiscalStorage.Protocol.Commands.Responses;
using System;
using System.Collections.Generic;

namespace DorsaRia.FiscalStorage
{
    public class FiscalStorageDriver : IFiscalStorageDriver, IDisposable
    {
        private readonly SerialPortSettings _settings;
        public static readonly int PasswordOpertionTimeoutMultiplier = 5;
        /// <summary>
        /// Password-bearing commands wait longer than the configured read timeout; a ReadTimeout of
        /// 3000 gives 15000.
        /// </summary>
        public int PasswordOperationTimeout => _settings.ReadTimeout * PasswordOpertionTimeoutMultiplier;

        private readonly FSConnection _connection;

        /// <summary>
        /// Keyed by the masked result code; a code missing here, such as 10, falls back to a
        /// generic unknown-error text in GetCodeDescription.
        /// </summary>
        private static readonly IDictionary<int, string> ErrorCodeDescroptions = new Dictionary<int, string>
        {
            {0, "Ошибок нет"},
            {1, "Неизвестная команда, неверный формат посылки или неизвестные параметры"},
            {2, "Неверное состояние ФН"},
            {3, "Ошибка ФН"},
            {4, "Ошибка КС"},
            {5, "Закончен срок эксплуатации ФН"},
            {6, "Архив ФН переполнен"},
            {7, "Неверные дата и/или время"},
            {8, "Нет запрошенных данных"},
            {9, "Некорректное значение параметров команды"},
            {16, "Превышение размеров TLV данных"},
            {17, "Нет транспортного соединения"},
            {18, "Исчерпан ресурс КС (криптографического сопроцессора)"},
            {20, "Исчерпан ресурс хранения"},
            {21, "Исчерпан ресурс Ожидания передачи сообщения "},
            {22, "Продолжительность смены более 24 часов "},
            {23, "Неверная разница во времени между 2 операциями "},
            {32, "Сообщение от ОФД не может быть принято"},
        };

        public FiscalStorageDriver(LinqBridge.Func<ISerialConnection> connectionFactory, SerialPortSettings settings)
        {
            _settings = settings;
            // The connection is created once here and reused by every Send until Dispose releases
            // it.
            _connection = new FSConnection(connectionFactory);
        }

        public SoftwareDescription ReadSoftwareVersion()
        {
            var response = new ReadVersionResponse(Send<ReadVersionRequest>());
            // Software type 0 is reported as IsMgm true; any other value gives false.
            return new SoftwareDescription(response.Version, response.SoftwareType == 0);
        }

        public void WriteSerialNumber(string number)
        {
            Send(new WriteSerialNumberRequest(number));
        }

        public void ResetState()
        {
            Send(new ResetStateRequest(22));
        }

        public void OpenSession(EklzPassword technicalPassword)
        {
            var request = new OpenSessionRequest(technicalPassword);
            try
            {
                // Opening a session uses the longer password timeout instead of the per-command
                // value from GetTimeout.
                Send(request, PasswordOperationTimeout);
            }
            catch (FSErrorException exc)
                when (EklzErrors.IsIncorrectFormatOrParametersError(exc.ErrorCode))
            {
                // Only format or parameter errors get this hint appended; other device errors
                // propagate unchanged.
                var newMessage = $"{exc.Message}{Environment.NewLine}Проверьте пароль ЦТО в настройках программы!";

                // The rethrow keeps the command and error codes and wraps the original exception
                // as the inner exception.
                throw new FSErrorException(request.CommandCode, exc.ErrorCode, newMessage, exc);
            }
        }

        public void ChangePassword(EklzPassword technicalPassword)
        {
            Send(new ChangePasswordRequest(technicalPassword));
        }

        public void DeletePassword(EklzPassword technicalPassword)
        {
            Send(new DeletePasswordRequest(technicalPassword));
        }

        public void WriteFirstDocumentNumber(uint number)
        {
            Send(new WriteFirstDocumentNumberRequest(number));
        }

        public void WriteNextShiftNumber(ushort number)
        {
            Send(new WriteNextShiftNumberRequest(number));
        }

        public void WriteNextFpNumber(uint number)
        {
            Send(new WriteNextFpRequest(number));
        }

        public void WriteSettings(bool bOfdIsm, bool bLog)
        {
            Send(new WriteSettingsRequest(bOfdIsm, bLog));
        }

        public string ReadSerialNumber()
        {
            var response = new ReadSerialNumberResponse(Send<ReadSerialNumberRequest>());
            return response.SerialNumber;
        }

        public FSState ReadState()
        {
            var data = Send<ReadStatusRequest>();
            System.Console.WriteLine($"0x{data.ToHexString(", 0x")}");
            var response = new ReadStatusResponse(data);
            return new FSState(response.LifetimeFlags, response.SerialNumber, response.FDNumber, response.ShiftState);
        }

        public void SendUpdateCommand()
        {
            try
            {
                Send(new UpdateCommand());
            }
            catch (Exception)
            { }
        }

        public void SendUpdateEFNB1Command()
        {
            Send(new UpdateEFNB1Command());
        }

        private byte[] Send<T>()
            where T : IPrinterRequest, new()
        {
            // Needs a request type with a parameterless constructor, which suits the read commands
            // that carry no arguments.
            var request = new T();
            return Send(request);
        }

        private byte[] Send(IPrinterRequest request)
        {
            return Send(request, GetTimeout(request.CommandCode));
        }

        private byte[] Send(IPrinterRequest request, int timeout)
        {
            // Every request path ends here: the request is serialized and sent with the given
            // timeout, and the whole raw reply, result byte included, goes back to the caller for
            // parsing.
            var response = _connection.Send(request.ToBytes(), timeout);
            // Only the low seven bits form the result code, so a first byte of 0x82 yields code 2.
            var errorCode = response[0] & 0x7F;
            if (errorCode != FSResultCodes.NoError)
            {
                // Any code other than NoError becomes an exception, so callers only ever parse
                // successful replies.
                throw new FSErrorException(request.CommandCode, errorCode, GetCodeDescription(errorCode));
            }
            return response;
        }

        private int GetTimeout(byte commandCode)
        {
            // Reset and extended commands get the longest wait and version reads the shortest;
            // every other command gets 10000.
            if (commandCode == FSCommands.ResetState)
                return 90000;
            if (commandCode == FSCommands.ExtendedCommand)
                return 90000;
            if (commandCode == FSCommands.ReadVersion)
                return 2000;
            return 10000;
        }

        public static string GetCodeDescription(int code)
        {
            string desc;
            // TryGetValue leaves desc null on a miss, and the null-coalescing fallback then
            // replaces it.
            ErrorCodeDescroptions.TryGetValue(code, out desc);
            return desc ?? "Неизвестная ошибка";
        }

        public void Dispose()
        {
            _connection?.Dispose();
        }
    }
}
