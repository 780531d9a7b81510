/*
 * Request shape with user id, password and token fields. GetCFDIPayrollByGroupCalendar receives
 * its credentials as separate parameters instead of this type.
 */
namespace TELMEVIK.Facade.WS.Timbrado.Request
{
    public class GetCFDIPayrollByGroupCalendarRequest
    {
        public string usuarioId { get; set; }

        public string pwd { get; set; }

        public string token { get; set; }

        public GetCFDIPayrollByGroupCalendarRequest() { }
    }
}
