/*
 * Result of RecibeArchivo. Exitoso and CodigoError report the outcome, NumArchivos holds the
 * declared count on success, and Id echoes the caller's id when ProcessFile builds the response.
 * ProcessFile never sets ArchivoZIP.
 */
using TELMEVIK.Facade.WS.Timbrado.Models.Enums;

namespace TELMEVIK.Facade.WS.Timbrado.Response
{
    public class RespuestaConsulta
    {
        public int Id { get; set; }

        public bool Exitoso { get; set; }

        public int NumArchivos { get; set; }

        public byte[] ArchivoZIP { get; set; }

        public string MensajeError { get; set; }

        public CodigoErrorEnum.CodigoError CodigoError { get; set; }

        public RespuestaConsulta()
        {

        }

        ~RespuestaConsulta()
        {
            ArchivoZIP = null;
        }
    }
}
