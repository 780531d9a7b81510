/*
 * One stamped record selected by GetPaysheets: its id, UUID and date, plus the raw XML bytes that
 * are later written out as Base64 files.
 */
using System;

namespace TELMEVIK.Facade.WS.Timbrado.Models.ViewModels
{
    public class PaysheetVM
    {
        public long TimbreId { get; set; }

        public string UuId { get; set; }

        public DateTime Date { get; set; }

        public byte[] Xml { get; set; }

        public PaysheetVM() { }

        ~PaysheetVM()
        {
            Xml = null;
        }
    }
}
