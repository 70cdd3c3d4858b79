/*
 * Helpers that build a one-entry SubmitOrders request, wrap any request the way the platform hands
 * it over, call a new SwiftPrepaidOrderService, and read codes and item customizations back from
 * results. The assembly attribute turns off xUnit's parallel runs, so test classes run one after
 * another.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using Obvifen.MMS.Entities.Core;
using Obvifen.MMS.Entities.Order;
using Obvifen.MMS.Entities.Participant;
using Obvifen.MMS.Entities.Performance;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SwiftPrepaid.Tests
{
    /// <summary>Builds orders and calls the adapter the way the platform does.</summary>
    static class Orders
    {
        /// <summary>
        /// Builds one order entry with one item, one recipient address in "USA", a name and one
        /// phone number. The order customization is OrderClient, and the item customizations are
        /// ObvifenTransactionId and ITEMVALUE. Only the transaction id, the amount string and the
        /// postal code vary between calls.
        /// </summary>
        public static SubmitOrdersSearchOptions Order(string transactionId, string amount, string postalCode)
        {
            return new SubmitOrdersSearchOptions
            {
                orderEntryRequests = new Collection<OrderEntryRequest>
                {
                    new OrderEntryRequest
                    {
                        orderCustomizations = Parameters("OrderClient", "ACME"),
                        inventoryOrderItems = new Collection<InventoryOrderItem>
                        {
                            new InventoryOrderItem { itemCustomizations = Parameters("ObvifenTransactionId", transactionId, "ITEMVALUE", amount) }
                        },
                        shipToInfo = new ShipToInfo { shipToInfoShiptoKey = new ShipToInfoShiptoKey { recipientInformation = new RecipientInformation { contactInformation = new ParticipantDemographics
                        {
                            addresses = new Collection<Address> { new Address { addressLine1 = "1 Main St", city = "Springfield", stateProvince = "IL", postalCode = postalCode, countryCode = "USA" } },
                            contactName = new ContactName { firstName = "Jane", lastName = "Doe" },
                            contactNumbers = new Collection<ContactNumber> { new ContactNumber { phoneNumber = "2175550100" } }
                        } } } }
                    }
                }
            };
        }

        /// <summary>
        /// Reads the arguments as name, value pairs. Parameters("ITEMVALUE", "10") gives one
        /// parameter; an odd count drops the last string, since 5 / 2 rounds down to 2 pairs.
        /// </summary>
        public static Collection<NameValueParameter> Parameters(params string[] namesAndValues)
        {
            return new Collection<NameValueParameter>(Enumerable.Range(0, namesAndValues.Length / 2)
                .Select(i => new NameValueParameter { parameterName = namesAndValues[2 * i], parameterValue = namesAndValues[2 * i + 1] }).ToList());
        }

        /// <summary>
        /// MethodData holds the request as given, null included, and appData stays null. The event
        /// gets new ids, and its Mode is left at its default, PENDING, the first member of the
        /// enum.
        /// </summary>
        public static ImplementationDataObject Data(object request)
        {
            return new ImplementationDataObject { MethodData = request, iEvent = new MMSEvent { EventID = Guid.NewGuid(), TransactionID = Guid.NewGuid(), ClientName = "tests", StartDateTime = DateTime.Now } };
        }

        /// <summary>
        /// A new service instance is created for every submit.
        /// </summary>
        public static SubmitOrdersSearchResult Submit(SubmitOrdersSearchOptions order)
        {
            IOrderImpl orderService = new SwiftPrepaidOrderService();
            return orderService.SubmitOrders(Data(order));
        }

        /// <summary>The code of an ErrorFields template "code|detail|message".</summary>
        public static int Code(string errorField)
        {
            // The template "1000|The request was processed successfully.|Success" splits to
            // "1000", which gives 1000.
            return int.Parse(errorField.Split('|')[0]);
        }

        public static string Custom(SubmitOrdersSearchResult result, string customCode)
        {
            // Reads the first order entry, ship-to group and order line only. Single throws when
            // the code is missing or appears twice, and an empty collection or a null
            // orderEntryResponses throws too, so the calling test fails.
            return result.orderEntryResponses[0].orderStatusInfo.orderStatusDetail.shipToGroupStatuses[0].orderLineStatuses[0]
                .orderItemCustomizations.Single(c => c.customCode == customCode).customValue;
        }
    }
}
