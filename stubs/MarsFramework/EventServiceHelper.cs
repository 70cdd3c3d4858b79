// Stand-in for the order platform's event and log service: every entry and event is written to
// standard error, and service ids come from the host's appSettings.
using System;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using MarsFramework.Connectors;
using Obvifen.MMS.Entities.Performance;
using Obvifen.MMS.Entities.Performance.Interfaces;

namespace MarsFramework.Helpers
{
    public static class EventServiceHelper
    {
        public static void MakeLogEntry(string message, IEvent iEvent, Exception exception, string appName, Severity severity)
        {
            Write(message, iEvent, appName, severity, exception.ToString());
        }

        /// <summary>Logs the data as it is when it is a string, else as XML.</summary>
        public static void MakeLogEntry(string message, IEvent iEvent, string appName, object data, Severity severity)
        {
            string text = data as string;
            if (text == null && data != null)
            {
                StringWriter writer = new StringWriter();
                new XmlSerializer(data.GetType()).Serialize(writer, data);
                text = writer.ToString();
            }
            Write(message, iEvent, appName, severity, text);
        }

        public static void CreateEvent(MMSEvent mmsEvent)
        {
            Console.Error.WriteLine("EVENT {0} transaction {1} parent {2} service {3} client {4} start {5:o} end {6:o} {7}",
                mmsEvent.EventID, mmsEvent.TransactionID, mmsEvent.ParentEvent?.EventID, mmsEvent.ServiceID,
                mmsEvent.ClientName, mmsEvent.StartDateTime, mmsEvent.EndDateTime, mmsEvent.Mode);
        }

        /// <summary>Reads the id configured under the service code; an unknown code throws.</summary>
        public static int GetServiceIdFromServiceCode(string serviceCode)
        {
            string serviceId = ConfigurationManager.AppSettings[serviceCode];
            if (serviceId == null)
                throw new ConfigurationErrorsException("No service id is configured for " + serviceCode);
            return int.Parse(serviceId);
        }

        private static void Write(string message, IEvent iEvent, string appName, Severity severity, string detail)
        {
            Console.Error.WriteLine("LOG {0} event {1} transaction {2} {3}: {4}", severity, iEvent?.EventID, iEvent?.TransactionID, appName, message);
            if (detail != null)
                Console.Error.WriteLine(detail);
        }
    }
}
