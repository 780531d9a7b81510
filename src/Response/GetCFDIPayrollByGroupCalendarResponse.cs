/*
 * Result of GetCFDIPayrollByGroupCalendar. WasSuccessFul is 1 or 0; on success it carries the XML
 * file count and the zip bytes, and on failure the error text.
 */
using System;

namespace TELMEVIK.Facade.WS.Timbrado.Response
{
    public class GetCFDIPayrollByGroupCalendarResponse
    {
        public int WasSuccessFul { get; set; }

        public int NumberXMLFiles { get; set; }

        public string Exception { get; set; }

        public byte[] FileZipped { get; set; }

        public GetCFDIPayrollByGroupCalendarResponse() { }

        ~GetCFDIPayrollByGroupCalendarResponse()
        {
            FileZipped = null;
        } 
    }
}
