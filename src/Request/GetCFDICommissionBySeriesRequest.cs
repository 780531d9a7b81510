/*
 * Request shape with user id, password and token fields. The service operations take their
 * credentials as separate parameters instead of this type.
 */
namespace TELMEVIK.Facade.WS.Timbrado.Request
{
    public class GetCFDICommissionBySeriesRequest
    {
        public string usuarioId { get; set; }

        public string pwd { get; set; }

        public string token { get; set; }

        public GetCFDICommissionBySeriesRequest() { }
    }
}
