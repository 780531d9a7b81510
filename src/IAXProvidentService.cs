/*
 * Declares a WCF service contract with three operations, each taking a user name and password as
 * strings; one receives a file for an account, the other two query by payment date range.
 */
using System.ServiceModel;
using TELMEVIK.Facade.WS.Timbrado.Response;
using System.Net.Mail;
using Ionic.Zip;
using TELMEVIK.Utilerias.Facade;

namespace TELMEVIK.Facade.WS.Timbrado
{
    [ServiceContract]
    public interface IAXProvidentService
    {
        [OperationContract]
        RespuestaConsulta RecibeArchivo(string Usuario, string Password, int Cuenta, string Archivo, int Id);

        /// <summary>
        /// Dates and the series list arrive as plain strings, so parsing them is left to the
        /// implementation.
        /// </summary>
        [OperationContract]
        GetCFDICommissionBySeriesResponse GetCFDICommissionBySeries(string Usuario, string Password, string FechaInicialPago, string FechaFinalPago, string ListaSerie);

        [OperationContract]
        GetCFDIPayrollByGroupCalendarResponse GetCFDIPayrollByGroupCalendar(string Usuario, string Password, string FechaInicialPago, string FechaFinalPago, string GrupoCalendario);
    }
}
