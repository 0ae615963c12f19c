using Device.Infrastructure;
using Device.Protocol;
using Device.Protocol.Commands;

namespace Device.Driver
{
    /// <summary>
    /// Sends commands through the writer and splits each reply into result code and body.
    /// </summary>
    public class EklzCommandController
    {
        private readonly IEklzCommandWriter _commandWriter;

        public EklzCommandController(IEklzCommandWriter commandWriter)
        {
            _commandWriter = commandWriter;
        }

        /// <summary>
        /// The timeout applies to this command only; the writer's own is restored afterwards.
        /// </summary>
        public EklzResponse WriteCommand(IEklzCommand command, int timeout)
        {
            var readTimeout = _commandWriter.ReadTimeout;
            _commandWriter.ReadTimeout = timeout;
            try
            {
                return WriteCommand(command);
            }
            finally
            {
                _commandWriter.ReadTimeout = readTimeout;
            }
        }

        /// <summary>
        /// A result code other than success throws with the command's error message; otherwise the
        /// command processes the reply body.
        /// </summary>
        public EklzResponse WriteCommand(IEklzCommand command)
        {
            var attempts = command.IsQuery ? DriverConstants.QueryCommandAttempts : DriverConstants.ModificationCommandAttempts;
            var response = Write(command.GetRequest(), attempts);
            if (!response.IsSuccessful())
            {
                throw new EklzException(response.ResultCode, command.ErrorMessage);
            }
            command.ProcessResponse(response.Body);
            return response;
        }

        /// <summary>
        /// The reply is returned unchecked: the caller reads the result code.
        /// </summary>
        public EklzResponse WriteCommand(IEklzRequestSlim request)
        {
            return Write(request.GetRequest(), DriverConstants.QueryCommandAttempts);
        }

        private EklzResponse Write(byte[] request, int attempts)
        {
            var reply = _commandWriter.WriteCommand(request, attempts);
            // A reply too short to hold a result code is taken as "no unit on the line", as in
            // RawEklzManager.CheckConnection.
            if (reply.IsEmpty())
                throw new EklzException("ЭКЛЗ не подключена");
            var reader = new ByteReader(reply);
            return new EklzResponse(reader.ReadByte(), reader.ReadToEnd());
        }
    }
}
