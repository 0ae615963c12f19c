using System.IO;
using System.Text;

namespace UpdateKL.Infrastructure.Environment
{
    public static class ErrorLogger
    {
        public static void WriteError(System.Exception exc)
        {
            // Appends to a relative path in UTF-16, each entry ending with a line break.
            File.AppendAllText(@"Error.log", exc + System.Environment.NewLine, Encoding.Unicode);
        }
    }
}
