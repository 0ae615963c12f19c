namespace Device.Protocol.Commands
{
    public class InterruptReportCommand : EklzCommand
    {
        /// <summary>
        /// No parameters: the request is only the code byte.
        /// </summary>
        public InterruptReportCommand()
            : base(0x04, "Ошибка прерывания отчета", true)
        {
        }
    }

    public class RequestShiftResultReportCommand : ReportCommand
    {
        /// <summary>
        /// The cast keeps only the low 16 bits of the shift number: 65537 is sent as 1.
        /// </summary>
        public RequestShiftResultReportCommand(int shift)
            : base(0x05, "Ошибка запроса итогов смены", ((ushort) shift).ToBigEndianBytes())
        {
        }
    }

    /// <summary>
    /// The kind byte chooses the report: 1 full, 0 concise.
    /// </summary>
    public class RequestShiftsResultsReportCommand : ReportCommand
    {
        /// <summary>
        /// Private, so the kind byte can only be 0 or 1, set through Full or Concise. Layout: kind,
        /// first shift, last shift.
        /// </summary>
        private RequestShiftsResultsReportCommand(byte kind, int firstShift, int lastShift)
            : base(0x06, "Ошибка запроса итогов смен", new[] { kind }, ((ushort) firstShift).ToBigEndianBytes(), ((ushort) lastShift).ToBigEndianBytes())
        {
        }

        public static RequestShiftsResultsReportCommand Full(int firstShift, int lastShift)
        {
            return new RequestShiftsResultsReportCommand(1, firstShift, lastShift);
        }

        public static RequestShiftsResultsReportCommand Concise(int firstShift, int lastShift)
        {
            return new RequestShiftsResultsReportCommand(0, firstShift, lastShift);
        }
    }

    public class RequestShiftControlStripCommand : ReportCommand
    {
        /// <summary>
        /// The same 16-bit cast applies to the shift number.
        /// </summary>
        public RequestShiftControlStripCommand(int shiftNumber)
            : base(0x07, "Ошибка запроса контрольной ленты смены", ((ushort) shiftNumber).ToBigEndianBytes())
        {
        }
    }

    public class RequestActivizationReportCommand : ReportCommand
    {
        public RequestActivizationReportCommand()
            : base(0x08, "Ошибка запроса итога активизации")
        {
        }
    }

    /// <summary>
    /// Reads the next line of the report being read.
    /// </summary>
    public class RequestReportDataCommand : ReportCommand
    {
        public RequestReportDataCommand()
            : base(0x09, "Ошибка чтения данных отчета")
        {
        }
    }

    /// <summary>
    /// The binary queries are slim requests: WriteCommand(IEklzRequestSlim) returns their result
    /// code unchecked.
    /// </summary>
    public class RequestBinActivizationReportQuery : EklzRequest, IEklzRequestSlim
    {
        public RequestBinActivizationReportQuery()
            : base(0x0A)
        {
        }
    }

    public class RequestBinShiftControlStripQuery : EklzRequest, IEklzRequestSlim
    {
        public RequestBinShiftControlStripQuery(int shiftNumber)
            : base(0x0B, ((ushort) shiftNumber).ToBigEndianBytes())
        {
        }
    }

    public class RequestBinReportDataQuery : EklzRequest, IEklzRequestSlim
    {
        public RequestBinReportDataQuery()
            : base(0x0C)
        {
        }
    }
}
