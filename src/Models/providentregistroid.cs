/*
 * One row for each upload that ProcessFile handles with valid credentials. It holds the caller's
 * Id, the client, the time, the declared and counted document numbers, the status flags and the
 * week value.
 */
namespace TELMEVIK.Facade.WS.Timbrado.Models
{
    using System;
    
    public class providentregistroid
    {
        public int idregistro { get; set; }
        public Nullable<int> idprovident { get; set; }
        public Nullable<System.DateTime> fecharegistro { get; set; }
        public Nullable<int> numerodocumentos { get; set; }
        public Nullable<int> idcliente { get; set; }
        /// <summary>
        /// Stays 0 unless the declared count matches the file, in which case it becomes 1.
        /// </summary>
        public Nullable<sbyte> statusoperacion { get; set; }
        public Nullable<sbyte> statusenvio { get; set; }
        public Nullable<System.DateTime> fecharespuestaok { get; set; }
        public Nullable<int> numerodocumentosprov { get; set; }
        public string semana { get; set; }
    }
}
