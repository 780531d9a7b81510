/*
 * Result of GetCFDICommissionBySeries. WasSuccessFul is 1 or 0, and on failure it comes with error
 * text in Exception while FileZipped stays null.
 */
using System;

namespace TELMEVIK.Facade.WS.Timbrado.Response
{
    public class GetCFDICommissionBySeriesResponse
    {
        public int WasSuccessFul { get; set; }

        public int NumberXMLFiles { get; set; }

        public string Exception { get; set; }

        public byte[] FileZipped { get; set; }

        public GetCFDICommissionBySeriesResponse() { }

        ~GetCFDICommissionBySeriesResponse()
        {
            FileZipped = null;
        }
    }
}
