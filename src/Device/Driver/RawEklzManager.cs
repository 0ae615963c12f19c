/*
 * Runs single raw commands against an EKLZ over a serial port: it checks the connection by reading
 * the version, changes the baud rate, and reads the EKLZ number. Each method opens its own writer
 * from the factory for the given settings and disposes it when done, so no connection is held
 * between calls. Query commands use the query retry count, while the baud change uses the
 * modification retry count.
 */
using System;
using LinqBridge;
using Device.Protocol;
using Device.Protocol.Commands;

namespace Device.Driver {
    public class RawEklzManager {
        private readonly IEklzCommandWriterFactory factory;
        
        public RawEklzManager(IEklzCommandWriterFactory factory) {
            this.factory = factory;
        }

        public string CheckConnection(SerialPortSettings settings) {
            using (IEklzCommandWriter writer = factory.Open(settings)) {
                GetVersionCommand command = new GetVersionCommand();
                byte[] response = writer.WriteCommand(command.GetRequest(), DriverConstants.QueryCommandAttempts);
                if (response.Length < 2)
                    throw new EklzException("ЭКЛЗ не подключена");
                // The first and last bytes are dropped before parsing. A 5-byte reply gives bytes
                // 1 to 3, and a 2-byte reply gives an empty array.
                command.ProcessResponse(response.Skip(1).Take(response.Length - 2).ToArray());
                return command.Version;
            }
        }

        public void SetBaudRate(SerialPortSettings settings, int newBaudRate) {
            using (IEklzCommandWriter writer = factory.Open(settings)) {
                byte[] request = new SetBaudRateCommand(newBaudRate).GetRequest();
                byte[] response = writer.WriteCommand(request, DriverConstants.ModificationCommandAttempts);
                // A minLength of 1 only requires a non-empty reply.
                CheckResponse(response, 1, "Не удалось установить скорость");
            }
        }

        public string ReadEklzNumber(SerialPortSettings settings) {
            using (IEklzCommandWriter writer = factory.Open(settings)) {
                byte[] response = writer.WriteCommand(new byte[] { 0x94 }, DriverConstants.QueryCommandAttempts);
                CheckResponse(response, 1, "Не удалось прочитать номер ЭКЛЗ");
                // Reply bytes after the first are decoded with the protocol encoding and trimmed
                // of surrounding whitespace.
                return EklzProtocolConstants.Encoding.GetString(response, 1, response.Length - 1).Trim();
            }
        }

        /// <summary>
        /// Accepts both plain success and success with the "almost full" warning; anything else is
        /// thrown with the code from the reply, and a reply too short to hold one without a code.
        /// </summary>
        private void CheckResponse(byte[] response, int minLength, string errorDescription) {
            if (response.Length < minLength)
                throw new EklzException(errorDescription);
            if (response[EklzProtocolConstants.ErrorCodePosition] != EklzErrors.OperationSuccessCode &&
                response[EklzProtocolConstants.ErrorCodePosition] != EklzErrors.OperationSuccessButEklzIsAlmostFullCode)
                throw new EklzException(response[EklzProtocolConstants.ErrorCodePosition], errorDescription);
        }
    }
}
