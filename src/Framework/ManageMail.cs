/*
 * Builds and sends an HTML notification email. SendMail splits a comma-separated recipient string
 * and picks a subject from the Type flag and the ambiente setting. It then wraps the caller's body
 * in a fixed HTML table layout, attaches each listed file that exists on disk, and sends the
 * message. An exception along the way is appended to a log file under the configured LogPath and
 * becomes a false return instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELMEVIK.Facade.WS.Timbrado.Properties;
using System.IO;

namespace TELMEVIK.Facade.WS.Timbrado.Framework
{
    public class ManageMail
    {
        #region Public Constructors
        public ManageMail()
        {
           
        }
        #endregion Public Constructors
        #region Class Destructor
        ~ManageMail()
        {
        }
        #endregion /Class Destructor
        #region Public Functions
        /// <summary>
        /// Send the email with the specified recipients and message
        /// </summary>
        /// <param name="Recipients">The recipients addresses separated by comma</param>
        /// <param name="Cc">The carbon copy recipients (not used)</param>
        /// <param name="Cco">The blind carbon copy recipients (not used)</param>
        /// <param name="Body">The message to send</param>
        /// <param name="Attachments">The attached files to send</param>
        /// <param name="Type">Indicates if the documents were received correctly</param>
        /// <returns><c>true</c> if the email was send cuccessfully; otherwise <c>false</c></returns>
        public bool SendMail(string Recipients, string Cc, string Cco, string Body, string[]
        Attachments, bool Type)
        {
            bool sendMail = false;
            string Matriz = string.Empty;

            Utilerias.Correo MailMessage = null;
            List<string> Users = null;
            try
            {
                MailMessage = new Utilerias.Correo();

                Users = Recipients.Split(',').ToList();
                MailMessage.AddTo(Users);

                // When ambiente equals "P", both branches set the same subject, so Type changes
                // the subject only in other environments.
                if (Type)
                {
                    if (Settings.Default.ambiente == "P")
                    {
                        MailMessage.AddSubject("Timbrado de Nómina");
                    }
                    else
                    {
                        MailMessage.AddSubject("WebService. Documentos recibidos correctamente");
                    }

                }
                else
                {
                    if (Settings.Default.ambiente == "P")
                    {
                        MailMessage.AddSubject("Timbrado de Nómina");
                    }
                    else
                    {
                        MailMessage.AddSubject("WebService. Validación no aprobada");
                    }
                }
                // The layout is built by plain string concatenation, and Body is inserted without
                // escaping, so any HTML tags it contains reach the message as markup.
                Matriz += "<table width='600'border='0' align='center'>";
                Matriz += "<tr>";
                Matriz += "<td width='600'>";
                Matriz += "<img src='http://telmevik.example/wp-content/uploads/2017/10/TELMEVIK_LINEA.png' width=397 height=99 />";
                Matriz += "</td>";
                Matriz += "</tr>";
                Matriz += "<tr>";
                Matriz += "<td width='600' colspan='2'>";
                Matriz += "<table width='600' border='0' align='center'>";
                Matriz += "<tr>";
                Matriz += "<td class='emailbody'><b>Servicio de timbrado de n&oacute;mina</b></td>";
                Matriz += "</tr>";
                Matriz += "<tr>";
                Matriz += "<td class='emailbody'>";
                Matriz += "<br>";
                Matriz += Body;
                Matriz += "</td>";
                Matriz += "</tr>";
                Matriz += "</td>";
                Matriz += "</tr>";
                Matriz += "<tr>";
                Matriz += "<td class='emailbody'>";
                Matriz += "<br>";
                Matriz += "<br>";
                Matriz += "</td>";
                Matriz += "</tr>";
                Matriz += "<tr>";
                Matriz += "<td class='emailbody'>";
                Matriz += "<br>";
                Matriz += "<br>";
                Matriz += "Cualquier duda que tenga favor de contactarnos. ";
                Matriz += "</td>";
                Matriz += "</tr>";
                Matriz += "<tr>";
                Matriz += "<td></td>";
                Matriz += "</tr>";
                Matriz += "</table>";
                Matriz += "</td>";
                Matriz += "</tr>";
                Matriz += "</table>";
                MailMessage.AddBody(Matriz);

                // A null Attachments array throws here, after the body is built, so nothing is
                // sent and the method returns false. Paths that do not exist are skipped without
                // notice. Each existing file is read fully into memory and attached under its bare
                // file name.
                foreach (var lsArchivo in Attachments)
                {
                    if (File.Exists(lsArchivo))
                    {
                        MailMessage.AddDocument(File.ReadAllBytes(lsArchivo), Path.GetFileName(lsArchivo));
                    }
                }

                MailMessage.SendMail();

                // This is reached only after SendMail returns; a failure is logged and returns false.
                sendMail = true;
            }
            catch (Exception ex)
            {
                // LogPath is joined to "Log.txt" by plain concatenation, so it must end with a
                // directory separator. The "s" format writes a sortable local timestamp. An
                // exception thrown while appending to the log escapes the method instead of
                // returning false.
                File.AppendAllText(Settings.Default.LogPath + "Log.txt", DateTime.Now.ToString("s") + " | Error al enviar el correo. Mensaje:" + ex.Message + Environment.NewLine);
            }
            finally
            {
                // Users is still null when the failure happened before or inside the Split call,
                // which is why it is checked before clearing.
                if (Users != null)
                {
                    Users.Clear();
                    Users = null;
                }
            }
            return sendMail;
        }
        #endregion
    }
}
