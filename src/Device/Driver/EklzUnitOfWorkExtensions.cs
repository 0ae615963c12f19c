/*
 * Extension helpers over an EKLZ unit of work that answer status questions and read whole reports.
 * Status helpers read flags from GetStatus1 and the session number from GetStatus2. Each report
 * helper passes a lambda that issues one request command to ReadReport or ReadBinReport. Those
 * call InterruptReport, run the request, and then pull further lines or blocks with ReadReportData
 * or ReadReportDataBin until the device signals the end. Text reads stop on a no-data error code,
 * and binary reads stop on an end-of-data flag.
 */
using LinqBridge;
using System.Collections.Generic;

namespace Device.Driver {
    public static class EklzUnitOfWorkExtensions {
        public static bool IsEklzActivated(this IEklzUnitOfWork uow) {
            return uow.GetStatus1().Flags.IsActivated;
        }

        public static bool IsShiftOpened(this IEklzUnitOfWork uow) {
            return uow.GetStatus1().Flags.IsSessionOpened;
        }

        public static int GetLastShiftNumber(this IEklzUnitOfWork uow) {
            return uow.GetStatus2().SessionNumber;
        }

        /// <summary>
        /// Queries the device twice, status 2 then status 1. Example: with SessionNumber 12 this
        /// returns 11 when no shift is open and 12 while one is open.
        /// </summary>
        public static int GetLastClosedShiftNumber(this IEklzUnitOfWork uow) {
            int number = GetLastShiftNumber(uow);
            if (!IsShiftOpened(uow))
                return number - 1;
            return number;
        }

        public static IList<string> ReadActivizationReport(this IEklzUnitOfWork uow) {
            return ReadReport(x => x.RequestActivizationReport(), uow);
        }

        public static string[] GetShiftResultFullReport(this IEklzUnitOfWork uow, int shift) {
            return ReadReport(x => x.RequestShiftResultReport(shift), uow).ToArray();
        }

        public static string[] GetShiftsResultsFullReport(this IEklzUnitOfWork uow, int firstShift, int lastShift) {
            return ReadReport(x => x.RequestShiftsResultFullReport(firstShift, lastShift), uow).ToArray();
        }

        public static string[] GetShiftsResultsConciseReport(this IEklzUnitOfWork uow, int firstShift, int lastShift) {
            return ReadReport(x => x.RequestShiftsResultConciseReport(firstShift, lastShift), uow).ToArray();
        }

        public static IList<string> ReadShiftControlStrip(this IEklzUnitOfWork uow, int number) {
            return ReadReport(x => x.RequestShiftControlStrip(number), uow);
        }

        /// <summary>
        /// The request's own reply is the first line. A no-data code on that reply yields an empty
        /// list, and any other EKLZ error propagates.
        /// </summary>
        private static IList<string> ReadReport(Func<IEklzUnitOfWork, string> cmd, IEklzUnitOfWork uow) {
            uow.InterruptReport();
            var result = new List<string>();
            try {
                result.Add(cmd(uow));
            }
            catch (EklzException e) {
                // It is normal to receive these messages as the first response of read report command
                if (e.ErrorCode == EklzErrors.NoRequestedDataErrorCode ||
                    e.ErrorCode == EklzErrors.NoRequestedDataButEklzIsAlmostFullErrorCode)
                    return result;

                throw;
            }
            // Pulls one line per call until a no-data code ends the report. Example: the request
            // reply plus two lines, then a no-data error, gives three lines. Any other error
            // propagates, and the lines already read are discarded.
            while (true) {
                try {
                    result.Add(uow.ReadReportData());
                }
                catch (EklzException e) {
                    // It is normal to receive these messages as the last line of report and after
                    // full reading the report. It is safe because we request another line only if
                    // EKLZ is not full, but we get this code when reading a command which receives
                    // no data. See "ГЛАВА ДЕВЯТАЯ РАБОТА С ЭКЛЗ" (1.5, 1.7, 1.9).
                    if (e.ErrorCode == EklzErrors.NoRequestedDataErrorCode ||
                        e.ErrorCode == EklzErrors.NoRequestedDataButEklzIsAlmostFullErrorCode)
                        return result;

                    throw;
                }
            }
        }

        public static IList<byte[]> ReadActivizationReportBin(this IEklzUnitOfWork uow) {
            return ReadBinReport(x => x.RequestActivizationReportBin(), uow);
        }

        public static IList<byte[]> ReadShiftControlStripBin(this IEklzUnitOfWork uow, int shiftNumber) {
            return ReadBinReport(x => x.RequestShiftControlStripBin(shiftNumber), uow);
        }

        /// <summary>
        /// Unlike ReadReport, no error code ends the read: the loop stops on IsEndOfData, and the
        /// block carried by that final result is not added. Errors from the request or the reads
        /// propagate unchanged.
        /// </summary>
        private static IList<byte[]> ReadBinReport(Func<IEklzUnitOfWork, BinReportDataReadResult> cmd, IEklzUnitOfWork uow) {
            uow.InterruptReport();
            var result = new List<byte[]>();
            BinReportDataReadResult rr = cmd(uow);
            while (!rr.IsEndOfData) {
                result.Add(rr.Data);
                rr = uow.ReadReportDataBin();
            }
            return result;
        }
    }
}
