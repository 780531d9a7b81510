/*
 * xUnit tests that run AXProvidentService against the database through a demodisEntities context.
 * Helpers seed users and receipts under ids drawn from one static counter. Each test calls
 * RecibeArchivo or one of the two download methods, then checks the response codes, the saved CSV
 * file, the providentregistroids rows or the zip contents. xUnit builds a new instance per test,
 * so the service, the context and the log-folder setup are fresh each time, while NextId carries
 * over between tests.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Text;
using Ionic.Zip;
using TELMEVIK.Facade.WS.Timbrado.Models;
using TELMEVIK.Facade.WS.Timbrado.Models.Enums;
using TELMEVIK.Facade.WS.Timbrado.Properties;
using TELMEVIK.Facade.WS.Timbrado.Response;
using Xunit;

namespace TELMEVIK.Facade.WS.Timbrado.Tests
{
    public class AXProvidentServiceTests
    {
        /// <summary>
        /// Takes the seconds since year 1, keeps them below 100,000,000 and multiplies by 20, so
        /// the start is at most 1,999,999,980 and fits an int. The five tests draw 19 ids in total
        /// (3+2+7+6+1), which is under the step of 20. Runs started in different seconds therefore
        /// get disjoint ids until the modulo wraps.
        /// </summary>
        static int NextId = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond % 100000000) * 20;

        AXProvidentService Service = new AXProvidentService();
        demodisEntities Context = new demodisEntities();

        public AXProvidentServiceTests()
        {
            Directory.CreateDirectory(Settings.Default.LogPath);
        }

        int NewClient(out string Usuario)
        {
            int ClientId = ++NextId;
            Usuario = "usuario" + ClientId;
            // The user row reuses ClientId as both its own id and its client id; the tests log in
            // with this name and the password secreto.
            Context.usuarios.Add(new usuario() { idusuario = ClientId, idcliente = ClientId, usuario1 = Usuario, pwd = "secreto" });
            Context.SaveChanges();
            return ClientId;
        }

        int NewReceipt(int ClientId, string Serie, string Grupo, string Inicio, string Fin)
        {
            int Id = ++NextId;
            // One receipt spans three tables that share Id. timbres holds the client, the series
            // and the group (in datosadicionales), timbresnomina holds the pay period, and
            // timbres_xml holds the document that AssertZip expects back.
            Context.timbres.Add(new timbre() { idtimbre = Id, idcliente = ClientId, uuid = "UUID-" + Id, fecha = DateTime.Today, serie = Serie, datosadicionales = Grupo });
            Context.timbresnominas.Add(new timbresnomina() { idtimbre = Id, fechainicialpago = DateTime.Parse(Inicio), fechafinalpago = DateTime.Parse(Fin) });
            Context.timbres_xml.Add(new timbres_xml() { idtimbre = Id, xml = Encoding.UTF8.GetBytes("<cfdi id='" + Id + "'/>") });
            Context.SaveChanges();
            return Id;
        }

        static string Csv(int Rows)
        {
            // Each data row has 26 fields: 0 through 24, then " S12" with its leading space.
            // Csv(3) gives one header line, three identical rows and a trailing newline, passed
            // Base64-encoded.
            string Line = string.Join(",", Enumerable.Range(0, 25)) + ", S12";
            return Convert.ToBase64String(Encoding.UTF8.GetBytes("encabezado\n" + string.Join("\n", Enumerable.Repeat(Line, Rows)) + "\n"));
        }

        /// <summary>
        /// Extracts every entry as UTF-8 text, then requires exactly one entry per id, named
        /// UUID-{id}.txt and holding the Base64 of that receipt's stored XML, with no extra
        /// entries. The count reported by the response must also equal the number of ids.
        /// </summary>
        static void AssertZip(byte[] FileZipped, int NumberXMLFiles, params int[] Ids)
        {
            Dictionary<string, string> Entries = new Dictionary<string, string>();
            using (ZipFile Zip = ZipFile.Read(new MemoryStream(FileZipped)))
            {
                foreach (ZipEntry Entry in Zip)
                {
                    MemoryStream Content = new MemoryStream();
                    Entry.Extract(Content);
                    Entries[Entry.FileName] = Encoding.UTF8.GetString(Content.ToArray());
                }
            }
            Assert.Equal(Ids.Length, NumberXMLFiles);
            Assert.Equal(Ids.ToDictionary(i => "UUID-" + i + ".txt", i => Convert.ToBase64String(Encoding.UTF8.GetBytes("<cfdi id='" + i + "'/>"))), Entries);
        }

        [Fact]
        public void RecibeArchivoGuardaElArchivoYElRegistro()
        {
            int ClientId = NewClient(out string Usuario);

            // The declared count 3 matches the three rows of the CSV, and the last argument is the
            // idprovident that the registration row is looked up by.
            RespuestaConsulta Result = Service.RecibeArchivo(Usuario, "secreto", 3, Csv(3), ClientId);

            Assert.True(Result.Exitoso);
            Assert.Equal(CodigoErrorEnum.CodigoError.NONE, Result.CodigoError);
            Assert.Equal(3, Result.NumArchivos);
            // InvariantCulture keeps the slashes of the format as "/" rather than the current
            // culture's date separator, so the folder ends in, e.g., 2024/01/31.
            string Folder = Settings.Default.FilesDirectoryPath + DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            Assert.Equal(".csv", Path.GetExtension(Directory.GetFiles(Folder, "*_" + ClientId + ".*").Single()));
            providentregistroid Row = Context.providentregistroids.Where(r => r.idprovident == ClientId).Single();
            // The fields are compared as boxed objects, so statusoperacion needs the sbyte cast: a
            // boxed int 1 would not equal the column's boxed sbyte.
            Assert.Equal(new object[] { ClientId, 3, 3, (sbyte)1, "S12" }, new object[] { Row.idcliente, Row.numerodocumentos, Row.numerodocumentosprov, Row.statusoperacion, Row.semana });

            int Corta = ++NextId;
            // A row with only three fields has no 26th field, so this registration is expected to
            // be saved with a null semana.
            Assert.True(Service.RecibeArchivo(Usuario, "secreto", 1, Convert.ToBase64String(Encoding.UTF8.GetBytes("encabezado\n1,2,3\n")), Corta).Exitoso);
            Assert.Null(Context.providentregistroids.Where(r => r.idprovident == Corta).Single().semana);

            SmtpNetworkElement Smtp = ((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).Network;
            int Puerto = Smtp.Port, SinCorreo = ++NextId;
            // Sets the configured SMTP port to 1 around one call and restores it in finally, even
            // if the assertion throws; the call must still report success.
            Smtp.Port = 1;
            try
            {
                Assert.True(Service.RecibeArchivo(Usuario, "secreto", 3, Csv(3), SinCorreo).Exitoso);
            }
            finally
            {
                Smtp.Port = Puerto;
            }
            // Even with that mail setting, the file and exactly one registration row must exist
            // for this id.
            Assert.Equal(".csv", Path.GetExtension(Directory.GetFiles(Folder, "*_" + SinCorreo + ".*").Single()));
            Assert.Single(Context.providentregistroids.Where(r => r.idprovident == SinCorreo).ToList());
        }

        [Fact]
        public void RecibeArchivoRechazaCuentaDistintaYCredencialesIncorrectas()
        {
            int ClientId = NewClient(out string Usuario), OtherId = ++NextId;

            // Declaring 5 documents for a 3-row CSV gives CUENTANOCOINCIDE, yet a registration row
            // is still expected, with statusoperacion 0.
            Assert.Equal(CodigoErrorEnum.CodigoError.CUENTANOCOINCIDE, Service.RecibeArchivo(Usuario, "secreto", 5, Csv(3), ClientId).CodigoError);
            Assert.Equal((sbyte)0, Context.providentregistroids.Where(r => r.idprovident == ClientId).Single().statusoperacion);

            // A wrong password must leave no registration row at all for OtherId, an id that no
            // user was created with.
            Assert.Equal(CodigoErrorEnum.CodigoError.CREDENCIALESINCORRECTAS, Service.RecibeArchivo(Usuario, "otra", 3, Csv(3), OtherId).CodigoError);
            Assert.Empty(Context.providentregistroids.Where(r => r.idprovident == OtherId).ToList());
        }

        [Fact]
        public void GetCFDICommissionBySeriesDevuelveLosRecibosDeLasSeries()
        {
            int ClientId = NewClient(out string Usuario), Other = NewClient(out _);
            // Only First (COM) and Second (CMA) should come back. Each other receipt differs in
            // one respect: a series outside the list, a pay period ending after 2024-01-31, or
            // another client.
            int First = NewReceipt(ClientId, "COM", "G1", "2024-01-01", "2024-01-15");
            int Second = NewReceipt(ClientId, "CMA", "G2", "2024-01-16", "2024-01-31");
            NewReceipt(ClientId, "NOM", "G1", "2024-01-01", "2024-01-15");
            NewReceipt(ClientId, "COM", "G1", "2024-01-16", "2024-02-15");
            NewReceipt(Other, "COM", "G1", "2024-01-01", "2024-01-15");

            GetCFDICommissionBySeriesResponse Result = Service.GetCFDICommissionBySeries(Usuario, "secreto", "2024-01-01", "2024-01-31", "COM, CMA");

            Assert.Equal(1, Result.WasSuccessFul);
            AssertZip(Result.FileZipped, Result.NumberXMLFiles, First, Second);
        }

        [Fact]
        public void GetCFDIPayrollByGroupCalendarDevuelveLosRecibosDelGrupo()
        {
            int ClientId = NewClient(out string Usuario), Other = NewClient(out _);
            // Only First qualifies; each other receipt differs in one respect: its group, a period
            // before 2024-01-01, or its client.
            int First = NewReceipt(ClientId, "NOM", "G1", "2024-01-01", "2024-01-15");
            NewReceipt(ClientId, "NOM", "G2", "2024-01-01", "2024-01-15");
            NewReceipt(ClientId, "NOM", "G1", "2023-12-16", "2023-12-31");
            NewReceipt(Other, "NOM", "G1", "2024-01-01", "2024-01-15");

            GetCFDIPayrollByGroupCalendarResponse Result = Service.GetCFDIPayrollByGroupCalendar(Usuario, "secreto", "2024-01-01", "2024-01-31", "G1");

            Assert.Equal(1, Result.WasSuccessFul);
            AssertZip(Result.FileZipped, Result.NumberXMLFiles, First);
        }

        [Fact]
        public void DescargasRechazanCredencialesYFechasInvalidas()
        {
            NewClient(out string Usuario);

            GetCFDICommissionBySeriesResponse Commission = Service.GetCFDICommissionBySeries(Usuario, "otra", "2024-01-01", "2024-01-31", "COM");
            Assert.Equal(new object[] { 0, "Las credenciales no son válidas." }, new object[] { Commission.WasSuccessFul, Commission.Exception });
            // Dates are expected as yyyy-MM-dd, so 01/01/2024 is rejected as a start date.
            Commission = Service.GetCFDICommissionBySeries(Usuario, "secreto", "01/01/2024", "2024-01-31", "COM");
            Assert.Equal(new object[] { 0, "Fecha inicio pago no es válida." }, new object[] { Commission.WasSuccessFul, Commission.Exception });

            GetCFDIPayrollByGroupCalendarResponse Payroll = Service.GetCFDIPayrollByGroupCalendar(Usuario, "otra", "2024-01-01", "2024-01-31", "G1");
            Assert.Equal(new object[] { 0, "Las credenciales no son válidas." }, new object[] { Payroll.WasSuccessFul, Payroll.Exception });
            // 2024-02-30 has the right layout but names a day that does not exist, so it is
            // rejected as an end date.
            Payroll = Service.GetCFDIPayrollByGroupCalendar(Usuario, "secreto", "2024-01-01", "2024-02-30", "G1");
            Assert.Equal(new object[] { 0, "Fecha fin pago no es válida." }, new object[] { Payroll.WasSuccessFul, Payroll.Exception });
        }
    }
}
