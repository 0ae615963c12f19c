using System.Collections.Generic;
using Device.Infrastructure;

namespace Device
{
    /// <summary>
    /// Holds descriptions of the device's result codes. Codes with 0x80 set carry the same meaning
    /// as the low code, and the set bit also signals that the journal is almost full.
    /// </summary>
    public static class EklzErrors
    {
        private static readonly IDictionary<int, string> Errors = new Dictionary<int, string>();
        private static readonly string UnknownErrorDescription = "Неизвестная ошибка";

        public static readonly int OperationSuccessCode = 0x00;
        public static readonly int OperationSuccessButEklzIsAlmostFullCode = 0x80;

        public static readonly int NoRequestedDataErrorCode = 0x08;
        public static readonly int NoRequestedDataButEklzIsAlmostFullErrorCode = 0x88;

        static EklzErrors()
        {
            Errors.Add(0x00, "Ошибок нет");
            Errors.Add(0x01, "Некорректный формат или параметр команды");
            Errors.Add(0x02, "Некорректное состояние ЭКЛЗ");
            Errors.Add(0x03, "Авария ЭКЛЗ");
            Errors.Add(0x04, "Авария КС (Криптографического сопроцессора) в составе ЭКЛЗ");
            Errors.Add(0x05, "Исчерпан временной ресурс использования ЭКЛЗ");
            Errors.Add(0x06, "ЭКЛЗ переполнена");
            Errors.Add(0x07, "Неверные дата или время");
            Errors.Add(0x08, "Нет запрошенных данных");
            Errors.Add(0x09, "Переполнение (отрицательный итог документа, слишком много отделов для клиента)");
            Errors.Add(0x80, "Ошибок нет");
            Errors.Add(0x81, "Некорректный формат или параметр команды");
            Errors.Add(0x82, "Некорректное состояние ЭКЛЗ");
            Errors.Add(0x83, "Авария ЭКЛЗ");
            Errors.Add(0x84, "Авария КС (Криптографического сопроцессора) в составе ЭКЛЗ");
            Errors.Add(0x85, "Исчерпан временной ресурс использования ЭКЛЗ");
            Errors.Add(0x86, "ЭКЛЗ переполнена");
            Errors.Add(0x87, "Неверные дата или время");
            Errors.Add(0x88, "Нет запрошенных данных");
            Errors.Add(0x89, "Переполнение (отрицательный итог документа, слишком много отделов для клиента)");
        }

        /// <summary>
        /// Any code not in the table returns the unknown-error text instead of throwing.
        /// </summary>
        public static string GetErrorDescription(int errorCode)
        {
            if (!Errors.ContainsKey(errorCode))
            {
                return UnknownErrorDescription;
            }
            return Errors[errorCode];
        }

        public static bool IsIncorrectFormatOrParametersError(int errorCode)
        {
            // Codes 1 and 2, with or without the 0x80 bit, are grouped here. This covers bad
            // format or parameters, and incorrect journal state.
            return errorCode.IsIn(1, 0x81, 2, 0x82);
        }
    }
}
