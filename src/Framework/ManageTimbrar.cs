/*
 * Does the work behind the service operations against one shared demodisEntities context. The two
 * CFDI queries first check the user against the usuarios table and require both payment dates in
 * yyyy-MM-dd form. They then load the client's stamped records joined with payroll and XML rows,
 * write each XML as a Base64 text file into a per-client folder, zip that folder and return the
 * zip bytes with a file count. ProcessFile stores an uploaded Base64 file under a year/month/day
 * folder and compares its line count with the count the caller sent. It then saves a registration
 * row and sends a notification mail. Errors are appended to Log.txt under the configured log path.
 */
using TELMEVIK.Facade.WS.Timbrado.Models;
using TELMEVIK.Facade.WS.Timbrado.Models.Enums;
using TELMEVIK.Facade.WS.Timbrado.Models.ViewModels;
using TELMEVIK.Facade.WS.Timbrado.Properties;
using Ionic.Zip;
using System;
using System.Linq;
using TELMEVIK.Facade.WS.Timbrado.Response;
using System.Collections.Generic;
using System.IO;
using System.Data.Entity;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;

namespace TELMEVIK.Facade.WS.Timbrado.Framework
{
    public class ManageTimbrar
    {
        /// <summary>
        /// Sends the notification mails from ProcessFile.
        /// </summary>
        ManageMail _ManageMail;
        demodisEntities Context;

        /// <summary>
        /// Leaves Context null, so any method that queries or saves needs the constructor that
        /// takes a context.
        /// </summary>
        public ManageTimbrar() {
            _ManageMail = new ManageMail();
        }

        /// <summary>
        /// Keeps the caller's context without disposing it; the owner is responsible for disposal,
        /// as the service class does in its Dispose.
        /// </summary>
        public ManageTimbrar(demodisEntities Context)
        {
            this.Context = Context;
            _ManageMail = new ManageMail();
        }

        /// <summary>
        /// Returns the idcliente of the first user whose name and password both match exactly, or
        /// -1 when none matches. If the matched row has a null idcliente, .Value throws, and that
        /// exception is logged and rethrown like any query failure.
        /// </summary>
        int GetClientId(string User, string Password)
        {
            int ClientId;
            usuario UserData = null;

            ClientId = -1;
            try
            {
                UserData = Context.usuarios.Where(u => u.usuario1 == User && u.pwd == Password).FirstOrDefault();
                if (UserData != null)
                    ClientId = UserData.idcliente.Value;
            }
            catch(Exception Ex)
            {
                // The entry records the message, the stack trace and only the first inner
                // exception's message; the bare throw then rethrows with the original stack
                // intact.
                File.AppendAllText(Settings.Default.LogPath + "Log.txt", "Error al obtener el Idcliente. Mensaje:" + Ex.Message + Environment.NewLine + "StackTrace: " + Ex.StackTrace + Environment.NewLine + "InnerException: " + (Ex.InnerException == null ? "No tiene InnerException" : Ex.InnerException.Message));
                throw;
            }
            finally
            {
                UserData = null;
            }
            return ClientId;
        }

        /// <summary>
        /// Returns true when a user row matches both name and password exactly. It runs the same
        /// query as GetClientId, so callers that need both results query twice.
        /// </summary>
        bool IsValidUser(string User, string Password)
        {
            usuario UserData = null;
            bool IsValid;

            IsValid = false;
                        
            try
            {
                // This entry is written without a trailing newline, so the next text appended to
                // Log.txt continues on the same line.
                File.AppendAllText(Settings.Default.LogPath + "Log.txt", DateTime.Now.ToString("s") +  " | Validar usuario");
                UserData = Context.usuarios.Where(u => u.usuario1 == User && u.pwd == Password).FirstOrDefault();
                if (UserData != null)
                    IsValid = true;
            }
            catch (Exception Ex)
            {
                File.AppendAllText(Settings.Default.LogPath + "Log.txt", "Error en el método IsValidUser. Mensaje:" + Ex.Message + Environment.NewLine + "StackTrace: " + Ex.StackTrace + Environment.NewLine + "InnerException: " + (Ex.InnerException == null ? "No tiene InnerException" : Ex.InnerException.Message));
                throw;
            }
            finally
            {
                
            }
            return IsValid;
        }

        /// <summary>
        /// Counts only the files directly inside the folder whose extension is .txt in any letter
        /// case. A missing folder gives 0, and subfolders are not searched.
        /// </summary>
        int GetNumArchivos(string DirectoryPath)
        {
            DirectoryInfo Directory;

            int NumArchivos = 0;
            try
            {
                if (System.IO.Directory.Exists(DirectoryPath))
                {
                    Directory = new DirectoryInfo(DirectoryPath);
                    NumArchivos = Directory.GetFiles().Where(f => f.Extension.ToLower() == ".txt").Count();
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {

            }
            return NumArchivos;
        }

        /// <summary>
        /// Zips the whole folder and saves the archive inside that same folder as
        /// &lt;UserId&gt;.zip. Because SetZipDirectory recreates the folder first, no earlier zip
        /// is there when AddDirectory reads its contents.
        /// </summary>
        string GetZipFilePath(string DirectoryPath, int UserId)
        {
            string ZipFilePath = string.Empty;
            try
            {
                using (ZipFile Zip = new ZipFile())
                {
                    Zip.AddDirectory(DirectoryPath);
                    ZipFilePath = DirectoryPath + "/" + UserId + ".zip";
                    Zip.Save(ZipFilePath);
                }
            }catch(Exception Ex)
            {
                throw Ex;
            }
            return ZipFilePath;
        }

        /// <summary>
        /// Rebuilds &lt;ZipDirectoryPath&gt;&lt;UserId&gt;/ from scratch on every call and deletes
        /// any earlier contents, so files from a previous request for the same client never reach
        /// the new zip.
        /// </summary>
        string SetZipDirectory(List<PaysheetVM> Rows, int UserId)
        {
            string ZipFilePath = string.Empty;
            string Uuids = string.Empty;

            try
            {
                ZipFilePath = Settings.Default.ZipDirectoryPath + UserId + "/";
                if (System.IO.Directory.Exists(ZipFilePath))
                    System.IO.Directory.Delete(ZipFilePath, true);
                System.IO.Directory.CreateDirectory(ZipFilePath);
                foreach (PaysheetVM Row in Rows)
                {
                    // Each file is named after the record's UUID and holds the XML bytes
                    // Base64-encoded, not raw XML. Records that share a UUID overwrite one
                    // another, so the file count can be lower than Rows.Count.
                    File.WriteAllText(ZipFilePath + Row.UuId + ".txt", Convert.ToBase64String(Row.Xml));
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return ZipFilePath;
        }

        /// <summary>
        /// Sets WasSuccessFul to 1, then to 0 for each date that does not parse exactly as
        /// yyyy-MM-dd. For example, a start date in dd/MM/yyyy form with a valid end date gives the
        /// start-date message, and two bad dates give the combined message. Result is changed in
        /// place and also returned, which is why callers can test the return value and still return
        /// Result.
        /// </summary>
        GetCFDICommissionBySeriesResponse AreValidDates(GetCFDICommissionBySeriesResponse Result, string StartDate, string EndDate)
        {
            Result.WasSuccessFul = 1;
            if (!DateTime.TryParseExact(StartDate, "yyyy-MM-dd", CultureInfo.InvariantCulture,DateTimeStyles.None, out _))
            {
                Result.WasSuccessFul = 0;
                Result.Exception = "Fecha inicio pago no es válida.";
            }
            if (!DateTime.TryParseExact(EndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                if(Result.WasSuccessFul == 1)
                {
                    Result.WasSuccessFul = 0;
                    Result.Exception = "Fecha fin pago no es válida.";
                }
                else
                {
                    Result.WasSuccessFul = 0;
                    Result.Exception = "Fecha inicio pago y fecha fin pago no son válidas.";
                }
                
            }
            return Result;            
        }

        /// <summary>
        /// Runs the same two checks and produces the same messages as the overload above, for the
        /// payroll response type.
        /// </summary>
        GetCFDIPayrollByGroupCalendarResponse AreValidDates(GetCFDIPayrollByGroupCalendarResponse Result, string StartDate, string EndDate)
        {
            Result.WasSuccessFul = 1;
            if (!DateTime.TryParseExact(StartDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                Result.WasSuccessFul = 0;
                Result.Exception = "Fecha inicio pago no es válida.";
            }
            if (!DateTime.TryParseExact(EndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                if (Result.WasSuccessFul == 1)
                {
                    Result.WasSuccessFul = 0;
                    Result.Exception = "Fecha fin pago no es válida.";
                }
                else
                {
                    Result.WasSuccessFul = 0;
                    Result.Exception = "Fecha inicio pago y fecha fin pago no son válidas.";
                }

            }
            return Result;
        }

        /// <summary>
        /// The dates are parsed again here and throw if they are not yyyy-MM-dd, so AreValidDates
        /// must pass first. A record is kept when it belongs to the client, passes Filtro, and its
        /// payroll period lies inside the range: period start on or after Inicio and period end on
        /// or before Fin, where both are midnight of their day. The inner joins drop records that
        /// lack a payroll row or an XML row.
        /// </summary>
        List<PaysheetVM> GetPaysheets(int ClientId, string FechaInicialPago, string FechaFinalPago, Expression<Func<timbre, bool>> Filtro)
        {
            DateTime Inicio = DateTime.ParseExact(FechaInicialPago, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime Fin = DateTime.ParseExact(FechaFinalPago, "yyyy-MM-dd", CultureInfo.InvariantCulture);

            // Filtro is an expression tree rather than a delegate, so Entity Framework translates
            // it to SQL together with the joins, and the query runs once, at ToList.
            return (from t in Context.timbres.Where(Filtro)
                    join n in Context.timbresnominas on t.idtimbre equals n.idtimbre
                    join x in Context.timbres_xml on t.idtimbre equals x.idtimbre
                    where t.idcliente == ClientId && n.fechainicialpago >= Inicio && n.fechafinalpago <= Fin
                    select new PaysheetVM() { TimbreId = t.idtimbre, UuId = t.uuid, Date = t.fecha.Value, Xml = x.xml }).ToList();
        }

        /// <summary>
        /// Checks credentials, then dates, then the row limit, all before any file is written. Each
        /// failure returns early with WasSuccessFul 0 and a message.
        /// </summary>
        public GetCFDICommissionBySeriesResponse GetCFDICommissionBySeries(string Usuario, string Password, string FechaInicialPago, string FechaFinalPago, string ListaSerie)
        {
            GetCFDICommissionBySeriesResponse Result = new GetCFDICommissionBySeriesResponse();
            List<PaysheetVM> Rows;
            List<string> Series;
            string DirectoryPath;
            int ClientId;

            if (!IsValidUser(Usuario, Password))
            {
                Result.WasSuccessFul = 0;
                Result.Exception = "Las credenciales no son válidas.";
                return Result;
            }
            if (AreValidDates(Result, FechaInicialPago, FechaFinalPago).WasSuccessFul == 0)
                return Result;

            ClientId = GetClientId(Usuario, Password);
            // Splits on commas and trims each part, so " A, B " gives A and B. An empty entry, as
            // in "A,,B", becomes an empty string. A null ListaSerie throws here, after validation,
            // and the service's catch handles it.
            Series = ListaSerie.Split(',').Select(s => s.Trim()).ToList();
            // Series.Contains is translated into an IN list on the serie column.
            Rows = GetPaysheets(ClientId, FechaInicialPago, FechaFinalPago, t => Series.Contains(t.serie));
            // Only counts above MaxNumberOfRows are refused; a count equal to the limit is
            // allowed.
            if (Rows.Count > Settings.Default.MaxNumberOfRows)
            {
                Result.WasSuccessFul = 0;
                Result.Exception = "El número de registros (" + Rows.Count + ") excede el máximo permitido (" + Settings.Default.MaxNumberOfRows + ").";
                return Result;
            }
            DirectoryPath = SetZipDirectory(Rows, ClientId);
            // Counts the .txt files on disk rather than Rows, so records with duplicate UUIDs
            // lower the number.
            Result.NumberXMLFiles = GetNumArchivos(DirectoryPath);
            // The zip is read whole into memory. The folder and the zip stay on disk after the
            // call until the next request for the same client clears them.
            Result.FileZipped = File.ReadAllBytes(GetZipFilePath(DirectoryPath, ClientId));
            return Result;
        }

        /// <summary>
        /// Follows the same flow as GetCFDICommissionBySeries, except that records are chosen by
        /// exact equality of datosadicionales with GrupoCalendario.
        /// </summary>
        public GetCFDIPayrollByGroupCalendarResponse GetCFDIPayrollByGroupCalendar(string Usuario, string Password, string FechaInicialPago, string FechaFinalPago, string GrupoCalendario)
        {
            GetCFDIPayrollByGroupCalendarResponse Result = new GetCFDIPayrollByGroupCalendarResponse();
            List<PaysheetVM> Rows;
            string DirectoryPath;
            int ClientId;

            if (!IsValidUser(Usuario, Password))
            {
                Result.WasSuccessFul = 0;
                Result.Exception = "Las credenciales no son válidas.";
                return Result;
            }
            if (AreValidDates(Result, FechaInicialPago, FechaFinalPago).WasSuccessFul == 0)
                return Result;

            ClientId = GetClientId(Usuario, Password);
            Rows = GetPaysheets(ClientId, FechaInicialPago, FechaFinalPago, t => t.datosadicionales == GrupoCalendario);
            if (Rows.Count > Settings.Default.MaxNumberOfRows)
            {
                Result.WasSuccessFul = 0;
                Result.Exception = "El número de registros (" + Rows.Count + ") excede el máximo permitido (" + Settings.Default.MaxNumberOfRows + ").";
                return Result;
            }
            DirectoryPath = SetZipDirectory(Rows, ClientId);
            Result.NumberXMLFiles = GetNumArchivos(DirectoryPath);
            Result.FileZipped = File.ReadAllBytes(GetZipFilePath(DirectoryPath, ClientId));
            return Result;
        }

        /// <summary>
        /// Reports failures through the returned RespuestaConsulta with a CodigoError instead of
        /// throwing. A registration row is saved only for valid credentials.
        /// </summary>
        public RespuestaConsulta ProcessFile(string Usuario, string Password, int Cuenta, string Archivo, int Id)
        {
            DateTime Fecha = DateTime.Now.Date;
            string DirectoryPath = string.Empty;
            string FileName = string.Empty;
            string Mensaje = string.Empty;
            Guid Identificador = Guid.NewGuid();
            providentregistroid providentregistroid= null;
            RespuestaConsulta Resultado = null;
            byte[] FileContent;
            string[] Lines, Attachments;

            try
            {
                // The name is a new GUID, then "_" and Id, so repeated uploads with the same Id
                // never overwrite each other.
                FileName = Identificador.ToString() + "_" + Id;
                Attachments = new string[] {};
                
                Resultado = new RespuestaConsulta() { Id = Id };

                providentregistroid = new providentregistroid();

                // Both status fields start at 0; statusoperacion becomes 1 only when the line
                // count matches.
                providentregistroid.statusenvio = 0;
                providentregistroid.idprovident = Id;
                providentregistroid.statusoperacion = 0;
                providentregistroid.fecharespuestaok = null;
                providentregistroid.fecharegistro = DateTime.Now;
                providentregistroid.numerodocumentosprov = Cuenta;
                // The client id is looked up before the credentials are checked. With bad
                // credentials it is -1, but in that case the row is never saved.
                providentregistroid.idcliente = GetClientId(Usuario, Password);

                if (IsValidUser(Usuario, Password))
                {
                    // Files go under <FilesDirectoryPath><year>/<MM>/<dd>/ for today's local date;
                    // for example, day 5 of month 3 gives .../03/05/.
                    DirectoryPath = Settings.Default.FilesDirectoryPath + Fecha.Year + "/";

                    // Archivo must be valid Base64; otherwise a FormatException is thrown and the
                    // catch returns the GENERAL code.
                    FileContent = Convert.FromBase64String(Archivo);

                    if (!Directory.Exists(Settings.Default.LogPath))
                        Directory.CreateDirectory(Settings.Default.LogPath);

                    // Each level is created only if it is missing, so the first upload of a day
                    // builds the whole folder chain.
                    if (!Directory.Exists(DirectoryPath))
                        Directory.CreateDirectory(DirectoryPath);
                    DirectoryPath = DirectoryPath + Fecha.Month.ToString().PadLeft(2, '0') + "/";
                    if (!Directory.Exists(DirectoryPath))
                        Directory.CreateDirectory(DirectoryPath);
                    DirectoryPath = DirectoryPath + Fecha.Day.ToString().PadLeft(2, '0') + "/";
                    if (!Directory.Exists(DirectoryPath))
                        Directory.CreateDirectory(DirectoryPath);

                    // The bytes are written to a .txt file and read back as UTF-8 lines only to
                    // count them. That .txt file is deleted after the row is saved.
                    File.WriteAllBytes(DirectoryPath + FileName + ".txt", FileContent);
                    Lines = File.ReadAllLines(DirectoryPath + FileName + ".txt", Encoding.UTF8);
                    // The first line counts as a header, so an 11-line file holds 10 documents,
                    // and an empty file gives -1.
                    providentregistroid.numerodocumentos = Lines.Length - 1;

                    if(Cuenta == Lines.Length - 1)
                    {
                        Mensaje = "Se ha recibido el archivo del usuario (" + System.Net.WebUtility.HtmlEncode(Usuario) +
                            ") con " + Cuenta  + " n&uacute;mero de n&oacute;minas.<br />" +
                            "El identificador del archivo es: " + FileName + "<br />";
                        
                        Resultado.Exitoso = true;
                        Resultado.NumArchivos = Cuenta;
                        Resultado.CodigoError = CodigoErrorEnum.CodigoError.NONE;

                        // For the configured QA user, a "+" is appended to the .csv name. The
                        // Replace before the delete keeps the .txt path correct.
                        if (Usuario == Settings.Default.UsuarioQA)
                            FileName = FileName + "+";

                        File.WriteAllBytes(DirectoryPath + FileName + ".csv", FileContent);

                        providentregistroid.statusoperacion = 1;
                                                                                                
                        // The last argument is true here and false in the mismatch branch.
                        _ManageMail.SendMail(Settings.Default.NotificationMails, string.Empty, string.Empty, Mensaje, Attachments, true);
                    }
                    else
                    {
                        Resultado.Exitoso = false;
                        Resultado.CodigoError = CodigoErrorEnum.CodigoError.CUENTANOCOINCIDE;
                        Resultado.MensajeError = "El número de registros en el documento y el proporcionado no coinciden.";
                        Mensaje = "Se ha recibido el archivo del usuario (" + System.Net.WebUtility.HtmlEncode(Usuario) +
                            ").<br />N&uacute;mero de n&oacute;minas proporcionado por el usuario: " + Cuenta +
                            " .<br />N&uacute;mero de n&oacute;minas en el documento: " + (Lines.Length - 1) + 
                            " .<br />";                        
                        _ManageMail.SendMail(Settings.Default.NotificationMails, string.Empty, string.Empty, Mensaje, Attachments, false);
                    }
                    // When the first data line has at least 26 comma-separated fields, its 26th
                    // field (index 25), trimmed, is stored as semana.
                    if (Lines.Length > 1 && Lines[1].Split(',').Length > 25)
                    {
                        providentregistroid.semana = Lines[1].Split(',')[25].Trim();
                    }
                    // The row is saved for every valid user, matched or not, so a mismatch is
                    // recorded with statusoperacion 0.
                    Context.providentregistroids.Add(providentregistroid);
                    Context.SaveChanges();

                    // If SaveChanges throws, this delete is skipped and the .txt file stays on
                    // disk.
                    System.IO.File.Delete(DirectoryPath + FileName.Replace("+",string.Empty) + ".txt");
                }
                else
                {
                    Resultado.Exitoso = false;
                    Resultado.NumArchivos = 0;
                    Resultado.MensajeError = "Las credenciales no son válidas.";
                    Resultado.CodigoError = CodigoErrorEnum.CodigoError.CREDENCIALESINCORRECTAS;
                    // Invalid credentials are logged, but they send no mail and save no row.
                    File.AppendAllText(Settings.Default.LogPath + "Log.txt", DateTime.Now.ToString("s") + " | Credenciales inválidas." + Environment.NewLine);
                }
            }
            catch(Exception Ex)
            {
                Resultado.NumArchivos = 0;
                Resultado.Exitoso = false;
                Resultado.CodigoError = CodigoErrorEnum.CodigoError.GENERAL;
                Resultado.MensajeError = "Ha sucedido un error, por favor intenta más tarde.";
                // Only the log keeps the exception details; the caller receives a fixed message.
                File.AppendAllText(Settings.Default.LogPath + "Log.txt", "Mensaje:" + Ex.Message + Environment.NewLine + "StackTrace: " + Ex.StackTrace + Environment.NewLine + "InnerException: " + (Ex.InnerException == null ? "No tiene InnerException" : Ex.InnerException.Message));
            }
            finally
            {
                FileContent = null;
                Lines = null;
            }
            return Resultado;
        }
    }
}
