// Stand-in for the provider's promo-code web service: a SOAP 1.1 endpoint on a localhost URL
// that answers GetPromocode and GetStatus, with the account and URL taken from appSettings.
// It keeps the codes that it issues in memory, by PaymentReferenceId.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace SwiftPrepaidProvider
{
    public class ProviderServer
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Data = "http://tempuri.org/";

        readonly string url = ConfigurationManager.AppSettings["ProviderUrl"];
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Dictionary<string, string>> issuances = new Dictionary<string, Dictionary<string, string>>();

        public void Start()
        {
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        public static void Main()
        {
            ProviderServer server = new ProviderServer();
            server.Start();
            Console.WriteLine("SwiftPrepaid provider stand-in listening on " + server.url);
            Thread.Sleep(Timeout.Infinite);
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }
                XElement request = XElement.Load(context.Request.InputStream);
                string action = (context.Request.Headers["SOAPAction"] ?? string.Empty).Trim('"');
                string operation = action.Substring(action.LastIndexOf('/') + 1);
                Dictionary<string, string> fields = operation == "GetPromocode" ? GetPromocode(request) : operation == "GetStatus" ? GetStatus(request) : null;
                Respond(context.Response, operation, fields);
            }
        }

        Dictionary<string, string> GetPromocode(XElement request)
        {
            string paymentReferenceId = Field(request, "PaymentReferenceId");
            decimal amount;
            if (!Authenticated(request))
                return Invalid("UA", "User authentication failed");
            if (string.IsNullOrEmpty(paymentReferenceId))
                return Invalid("MP", "Missing Payment ID");
            if (!decimal.TryParse(Field(request, "Amount"), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                return Invalid("IA", "Invalid Amount");
            if (issuances.ContainsKey(paymentReferenceId))
                return Invalid("DP", "Duplicate Payment ID");

            string promocode = Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
            Dictionary<string, string> issuance = new Dictionary<string, string>
            {
                { "Amount", Field(request, "Amount") },
                { "ExpirationDate", XmlConvert.ToString(DateTime.Today.AddYears(1), XmlDateTimeSerializationMode.Unspecified) },
                { "Promocode", promocode },
                { "RedemptionLink", url + "redeem?code=" + promocode },
                { "RedemptionSite", url + "redeem" },
                { "ResponseCode", "00" },
                { "ResponseMessage", "Success" },
                { "Status", "Valid" },
                { "TransactionId", Guid.NewGuid().ToString("N") },
            };
            issuances[paymentReferenceId] = issuance;
            return issuance;
        }

        Dictionary<string, string> GetStatus(XElement request)
        {
            Dictionary<string, string> issuance;
            if (!Authenticated(request))
                return Invalid("UA", "User authentication failed");
            if (!issuances.TryGetValue(Field(request, "PaymentReferenceId") ?? string.Empty, out issuance))
                return Invalid("PI", "Payment ID not found");
            return issuance;
        }

        bool Authenticated(XElement request)
        {
            return Field(request, "UserId") == ConfigurationManager.AppSettings["ProviderUserId"]
                && Field(request, "Password") == ConfigurationManager.AppSettings["ProviderPassword"]
                && Field(request, "ClientId") == ConfigurationManager.AppSettings["ProviderClientId"];
        }

        static Dictionary<string, string> Invalid(string responseCode, string responseMessage)
        {
            return new Dictionary<string, string> { { "ResponseCode", responseCode }, { "ResponseMessage", responseMessage }, { "Status", "Invalid" } };
        }

        static string Field(XElement request, string localName)
        {
            return request.Descendants().FirstOrDefault(e => e.Name.LocalName == localName)?.Value;
        }

        /// <summary>
        /// Answers in the shape the client reads: an unqualified body element whose fields are in
        /// the data namespace. An unknown operation gets 400 and no body.
        /// </summary>
        static void Respond(HttpListenerResponse response, string operation, Dictionary<string, string> fields)
        {
            if (fields == null)
                response.StatusCode = 400;
            else
            {
                XElement body = new XElement(operation + "Response", fields.Select(f => new XElement(Data + f.Key, f.Value)));
                byte[] content = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting));
                response.ContentType = "text/xml; charset=utf-8";
                response.ContentLength64 = content.Length;
                response.OutputStream.Write(content, 0, content.Length);
            }
            response.Close();
        }
    }
}
