/*
 * Exposes three service operations and hands each one to ManageTimbrar, which shares the single
 * demodisEntities context created in the constructor. Each operation wraps its call so that an
 * exception is returned as a failure response with the exception message, instead of propagating
 * to the client. Dispose releases the context and clears both fields.
 */
using TELMEVIK.Facade.WS.Timbrado.Framework;
using TELMEVIK.Facade.WS.Timbrado.Models;
using TELMEVIK.Facade.WS.Timbrado.Response;
using System;

namespace TELMEVIK.Facade.WS.Timbrado
{
    public class AXProvidentService : IAXProvidentService, IDisposable
    {
        ManageTimbrar _ManageTimbrar;

        demodisEntities Context;

        public AXProvidentService()
        {
            // The context is created first because ManageTimbrar keeps this same instance for all
            // of its queries and saves.
            Context = new demodisEntities();
            _ManageTimbrar = new ManageTimbrar(Context);
        }

        public void Dispose()
        {
            _ManageTimbrar = null;
            if(Context != null)
            {
                Context.Dispose();
                Context = null;
            }
        }
        public RespuestaConsulta RecibeArchivo(string Usuario, string Password, int Cuenta, string Archivo, int Id)
        {
            RespuestaConsulta Result = null;
            try
            {
                Result = _ManageTimbrar.ProcessFile(Usuario, Password, Cuenta, Archivo, Id);
            }catch(Exception Ex)
            {
                // Only the message is set here, so CodigoError keeps its default value, which is
                // NONE (0).
                Result = new RespuestaConsulta() { Exitoso = false, MensajeError = "Ha sucedido un error. " + Ex.Message };
            }
            return Result;
        }

        public GetCFDICommissionBySeriesResponse GetCFDICommissionBySeries(string Usuario, string Password, string FechaInicialPago, string FechaFinalPago, string ListaSerie)
        {
            GetCFDICommissionBySeriesResponse Result = null;
            try
            {
                Result = _ManageTimbrar.GetCFDICommissionBySeries(Usuario, Password, FechaInicialPago, FechaFinalPago, ListaSerie);
            }
            catch (Exception Ex)
            {
                // Whenever the delegated call threw, its assignment never completed, so Result is
                // still null and a fresh response is built.
                if (Result == null)
                    Result = new GetCFDICommissionBySeriesResponse();
                // WasSuccessFul uses 0 for failure and 1 for success, matching ManageTimbrar.
                Result.WasSuccessFul = 0;
                Result.Exception = "Ha sucedido un error. " + Ex.Message;
            }
            return Result;
        }

        public GetCFDIPayrollByGroupCalendarResponse GetCFDIPayrollByGroupCalendar(string Usuario, string Password, string FechaInicialPago, string FechaFinalPago, string GrupoCalendario)
        {
            GetCFDIPayrollByGroupCalendarResponse Result = null;
            try
            {
                Result = _ManageTimbrar.GetCFDIPayrollByGroupCalendar(Usuario, Password, FechaInicialPago, FechaFinalPago, GrupoCalendario);
            }
            catch (Exception Ex)
            {
                if (Result == null)
                    Result = new GetCFDIPayrollByGroupCalendarResponse();
                Result.WasSuccessFul = 0;
                Result.Exception = "Ha sucedido un error. " + Ex.Message;
            }
            return Result;
        }
    }
}
