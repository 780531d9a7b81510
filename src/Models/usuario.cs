/*
 * A login row. The service compares usuario1 and pwd exactly with the caller's credentials and
 * uses idcliente to scope both the queries and the saved upload rows. The status, name and
 * permission fields are not read here.
 */
namespace TELMEVIK.Facade.WS.Timbrado.Models
{
    using System;
    
    public class usuario
    {
        public int idusuario { get; set; }
        /// <summary>
        /// Nullable in the table, but GetClientId reads .Value, so a matched user must have a
        /// client id.
        /// </summary>
        public Nullable<int> idcliente { get; set; }
        public string usuario1 { get; set; }
        public string pwd { get; set; }
        public Nullable<sbyte> status { get; set; }
        public string nombre { get; set; }
        public string apepat { get; set; }
        public string apemat { get; set; }
        public Nullable<System.DateTime> fechacreacion { get; set; }
        public Nullable<sbyte> pcliente { get; set; }
        public Nullable<sbyte> pfacturacion { get; set; }
        public Nullable<sbyte> pnomina { get; set; }
        public Nullable<sbyte> pretenciones { get; set; }
        public Nullable<sbyte> pcatalogos { get; set; }
        public Nullable<sbyte> padministracion { get; set; }
        public Nullable<sbyte> pusuarios { get; set; }
        public Nullable<sbyte> pvalidacion { get; set; }
        public Nullable<sbyte> pcancelacion { get; set; }
        public Nullable<sbyte> pcuentaspagar { get; set; }
    }
}
