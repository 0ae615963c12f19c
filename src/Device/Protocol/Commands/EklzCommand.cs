using System;
using System.Collections.Generic;
using Device.Infrastructure;

namespace Device.Protocol.Commands
{
    /// <summary>
    /// A request: the command code byte, then the parameters in order.
    /// </summary>
    public abstract class EklzRequest
    {
        private readonly List<byte> _request = new List<byte>();

        protected EklzRequest(byte code, params byte[][] parameters)
        {
            _request.Add(code);
            foreach (var parameter in parameters)
            {
                _request.AddRange(parameter);
            }
        }

        public byte[] GetRequest()
        {
            return _request.ToArray();
        }

        /// <summary>
        /// Date and time as five packed-decimal bytes: year (from 2000), month, day, hours, minutes.
        /// </summary>
        protected static byte[] ToBytes(DateTime dateTime)
        {
            var value = new EklzDateTime(dateTime);
            return new[] { value.Date.Year.ToBcd(), value.Date.Month.ToBcd(), value.Date.Day.ToBcd(), value.Time.Hours.ToBcd(), value.Time.Minutes.ToBcd() };
        }
    }

    /// <summary>
    /// A command whose reply body is decoded by Read; commands with no reply data keep the empty Read.
    /// </summary>
    public abstract class EklzCommand : EklzRequest, IEklzCommand
    {
        protected EklzCommand(byte code, string errorMessage, bool isQuery, params byte[][] parameters)
            : base(code, parameters)
        {
            ErrorMessage = errorMessage;
            IsQuery = isQuery;
        }

        public string ErrorMessage { get; private set; }
        public bool IsQuery { get; private set; }

        public void ProcessResponse(byte[] data)
        {
            Read(new ByteReader(data));
        }

        protected virtual void Read(ByteReader reader)
        {
        }
    }

    /// <summary>
    /// A report request or report line: the reply is the text of the line.
    /// </summary>
    public abstract class ReportCommand : EklzCommand
    {
        protected ReportCommand(byte code, string errorMessage, params byte[][] parameters)
            : base(code, errorMessage, true, parameters)
        {
        }

        public string ReportData { get; private set; }

        public string KKMType
        {
            get { return ReportData; }
        }

        protected override void Read(ByteReader reader)
        {
            ReportData = reader.ReadStringToEnd();
        }
    }
}
