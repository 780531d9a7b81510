/*
 * Stored XML of a stamped record, keyed by idtimbre. This code reads only the xml column.
 */
namespace TELMEVIK.Facade.WS.Timbrado.Models
{
    public class timbres_xml
    {
        public int idtimbre { get; set; }
        public byte[] xml { get; set; }
        public byte[] addenda { get; set; }
        public byte[] acusecancelacion { get; set; }
    }
}
