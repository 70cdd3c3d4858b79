// The start: a console host that does the order platform's part for one call of the adapter.
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using Obvifen.MMS.Entities.Performance;
using SwiftPrepaid;

namespace OrderHost
{
    public static class Program
    {
        /// <summary>OrderHost.exe &lt;Operation&gt; [request.xml]: writes the operation's result as XML.</summary>
        public static int Main(string[] args)
        {
            MethodInfo operation = args.Length > 0 ? typeof(IOrderImpl).GetMethod(args[0]) : null;
            if (operation == null)
            {
                Console.Error.WriteLine("usage: OrderHost.exe <Operation> [request.xml]");
                return 2;
            }

            // Each result type has an options type of the same name in its namespace.
            Type optionsType = operation.ReturnType.Assembly.GetType(operation.ReturnType.FullName.Replace("SearchResult", "SearchOptions"));
            object request = operation.Name != "SubmitOrders" ? Activator.CreateInstance(optionsType)
                : args.Length > 1 ? new XmlSerializer(optionsType).Deserialize(File.OpenRead(args[1])) : null;

            IOrderImpl orderService = new SwiftPrepaidOrderService();
            MMSEvent iEvent = new MMSEvent { EventID = Guid.NewGuid(), TransactionID = Guid.NewGuid(), ClientName = "OrderHost", StartDateTime = DateTime.Now, Mode = Mode.PENDING };
            object result = operation.Invoke(orderService, new object[] { new ImplementationDataObject { MethodData = request, iEvent = iEvent } });

            new XmlSerializer(result.GetType()).Serialize(Console.Out, result);
            Console.WriteLine();
            return 0;
        }
    }
}
