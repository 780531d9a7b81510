/*
 * A stamped CFDI record. GetPaysheets filters it on idcliente, serie and datosadicionales, and
 * reads idtimbre, uuid and fecha. idtimbre links it to its timbresnomina and timbres_xml rows.
 */
namespace TELMEVIK.Facade.WS.Timbrado.Models
{
    using System;
    
    public class timbre
    {
        public long idtimbre { get; set; }
        /// <summary>
        /// Stored as a long, while usuario.idcliente is an int; the int client id is widened for
        /// the comparison.
        /// </summary>
        public Nullable<long> idcliente { get; set; }
        public string rfcemisor { get; set; }
        public string rfcreceptor { get; set; }
        public string razonsocialreceptor { get; set; }
        public string uuid { get; set; }
        public Nullable<System.DateTime> fecha { get; set; }
        public Nullable<System.TimeSpan> hora { get; set; }
        public Nullable<double> total { get; set; }
        public string serie { get; set; }
        public Nullable<long> folio { get; set; }
        public Nullable<System.DateTime> fechatimbrado { get; set; }
        public string sello { get; set; }
        /// <summary>
        /// Compared for exact equality with GrupoCalendario in the payroll query.
        /// </summary>
        public string datosadicionales { get; set; }
        public string receptorhash { get; set; }
        public Nullable<sbyte> status { get; set; }
        public string tipo { get; set; }
        public Nullable<System.DateTime> fechacancelada { get; set; }
        public string tipocomprobante { get; set; }
        public string folios { get; set; }
        public string foliointerno { get; set; }
        public Nullable<int> opcbusquedaint { get; set; }
        public Nullable<int> opcbusquedaint2 { get; set; }
        public Nullable<sbyte> idpac { get; set; }
    }
}
