using System.IO;
using System.Text;

namespace UpdateKL.Infrastructure.Environment
{
    public static class ErrorLogger
    {
        public static void WriteError(System.Exception exc)
        {
            // Appends to a relative path with no separator between entries, in UTF-16.
            File.AppendAllText(@"Error.log", exc.ToString(), Encoding.Unicode);
        }
    }
}
