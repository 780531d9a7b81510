/*
 * Error codes returned in RespuestaConsulta. NONE is 0, so a code that was never set reads as no
 * error.
 */
namespace TELMEVIK.Facade.WS.Timbrado.Models.Enums
{
    public class CodigoErrorEnum
    {
        public CodigoErrorEnum()
        {

        }
        public enum CodigoError
        {
            NONE = 0,
            GENERAL = 1,
            CREDENCIALESINCORRECTAS = 2,
            CUENTANOCOINCIDE = 3
        }
    }
}
