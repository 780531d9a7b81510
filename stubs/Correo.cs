// Stand-in for the maker's mail library (TELMEVIK.Utilerias), which no registry serves: the members that
// ManageMail calls, sending through System.Net.Mail with the host, port and sender of system.net/mailSettings, and
// the namespace TELMEVIK.Utilerias.Facade that IAXProvidentService.cs imports.
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;

namespace TELMEVIK.Utilerias
{
    public class Correo
    {
        MailMessage Message = new MailMessage();

        public void AddTo(List<string> Recipients)
        {
            foreach (string Recipient in Recipients)
                Message.To.Add(Recipient);
        }

        public void AddSubject(string Subject)
        {
            Message.Subject = Subject;
        }

        public void AddBody(string Body)
        {
            Message.Body = Body;
            Message.IsBodyHtml = true;
        }

        public void AddDocument(byte[] Document, string Name)
        {
            Message.Attachments.Add(new Attachment(new MemoryStream(Document), Name));
        }

        public void SendMail()
        {
            using (SmtpClient Client = new SmtpClient())
            {
                Client.Send(Message);
            }
        }
    }
}

namespace TELMEVIK.Utilerias.Facade
{
    class Facade
    {
    }
}
