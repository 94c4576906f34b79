// Stands in for the desktop backup server: serves IBackupService as SOAP 1.1 over HTTP (what the
// phone's BasicHttpBinding sends) at http://127.0.0.1:PORT/C2pBackupService and keeps each backup
// set's files in FOLDER/application/set/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace BackupServer
{
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://tempuri.org/";
        private static readonly XNamespace Contracts = "http://schemas.datacontract.org/2004/07/WP7BackupService";
        private static readonly XNamespace Arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: BackupServer FOLDER [PORT]");
                return 2;
            }
            string folder = Path.GetFullPath(args[0]);
            string port = args.Length > 1 ? args[1] : "1024";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("serving http://127.0.0.1:" + port + "/C2pBackupService from " + folder);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                XElement reply;
                try
                {
                    // Picks the operation from the name of the first element in the SOAP body and
                    // ignores the SOAPAction header, which a WCF service uses to choose the
                    // operation. Requests to any path under the port are answered, not just
                    // /C2pBackupService.
                    XElement request = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                    Console.WriteLine(request.Name.LocalName);
                    reply = new XElement(Service + (request.Name.LocalName + "Response"), Perform(folder, request));
                    context.Response.StatusCode = 200;
                }
                catch (Exception e)
                {
                    Console.WriteLine("fault: " + e.Message);
                    reply = new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", e.Message));
                    context.Response.StatusCode = 500;
                }
                byte[] body = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", reply)).ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The operation's result elements.
        /// </summary>
        private static object Perform(string folder, XElement request)
        {
            switch (request.Name.LocalName)
            {
                case "Echo":
                    return new XElement(Service + "EchoResult", Value(request, "data"));
                case "InitBackupSet":
                    Directory.CreateDirectory(Path.Combine(folder, Value(request, "application"), Value(request, "backupSet")));
                    return null;
                case "GetBackupSetInfo":
                    return new XElement(Service + "GetBackupSetInfoResult", SetInfo(Path.Combine(folder, Value(request, "application"), Value(request, "backupSet"))));
                case "UploadBytes":
                    XElement upload = Part(request, "fileUploadInfoInfo");
                    string target = FilePath(folder, upload);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(target, Convert.FromBase64String(Value(upload, "Bytes")));
                    return null;
                case "UploadStream":
                    File.WriteAllBytes(Path.Combine(folder, "UploadStream"), Convert.FromBase64String(Value(request, "Stream")));
                    return null;
                case "DownloadStream":
                    return new XElement(Service + "DownloadStreamResult", Convert.ToBase64String(File.ReadAllBytes(FilePath(folder, Part(request, "fileDownloadInfoInfo")))));
                default:
                    throw new InvalidOperationException("no operation " + request.Name.LocalName);
            }
        }

        /// <summary>
        /// The folders and files under a set, relative to it, as a BackupSet data contract.
        /// </summary>
        private static object[] SetInfo(string set)
        {
            string[] files = Directory.Exists(set) ? Directory.GetFiles(set, "*", SearchOption.AllDirectories) : new string[0];
            string[] folders = Directory.Exists(set) ? Directory.GetDirectories(set, "*", SearchOption.AllDirectories) : new string[0];
            return new object[]
            {
                new XAttribute(XNamespace.Xmlns + "a", Contracts),
                new XElement(Contracts + "Files", files.Select(f => new XElement(Arrays + "string", Path.GetRelativePath(set, f)))),
                new XElement(Contracts + "Folders", folders.Select(f => new XElement(Arrays + "string", Path.GetRelativePath(set, f)))),
            };
        }

        private static string FilePath(string folder, XElement info)
        {
            return Path.Combine(folder, Value(info, "Application"), Value(info, "Set"), Value(info, "Name"));
        }

        private static XElement Part(XElement parent, string name)
        {
            return parent.Elements().First(e => e.Name.LocalName == name);
        }

        private static string Value(XElement parent, string name)
        {
            XElement part = parent.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return part == null ? "" : part.Value;
        }
    }
}
