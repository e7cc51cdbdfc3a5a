// Stand-in for the maker's Vapix API (Telvonex.Vapix.ExportRecording): the error an export request reports, its code as text.
namespace Telvonex.Vapix.ExportRecording
{
    public class ExportCgiError
    {
        public ExportCgiError(string code, string message)
        {
            this.Code = code;
            this.Message = message;
        }

        public string Code { get; }

        public string Message { get; }
    }
}
