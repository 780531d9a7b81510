/*
 * Payroll details of a stamped record, joined on idtimbre. GetPaysheets keeps a record only when
 * fechainicialpago and fechafinalpago both fall inside the requested range. A null in either date
 * makes the SQL comparison fail, so that record is dropped.
 */
namespace TELMEVIK.Facade.WS.Timbrado.Models
{
    using System;
    
    public class timbresnomina
    {
        public int idtimbre { get; set; }
        public string numempleado { get; set; }
        public string curp { get; set; }
        public string empleado { get; set; }
        public string puesto { get; set; }
        public Nullable<System.DateTime> fechapago { get; set; }
        public Nullable<System.DateTime> fechainicialpago { get; set; }
        public Nullable<System.DateTime> fechafinalpago { get; set; }
        public Nullable<int> idempleado { get; set; }
        public Nullable<int> statusnomina { get; set; }
        public string observaciones { get; set; }
        public Nullable<double> version { get; set; }
    }
}
