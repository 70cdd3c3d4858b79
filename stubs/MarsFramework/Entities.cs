// Stand-in for the order platform's entity assemblies: the members that the order plug-in reads
// and writes. All of them serialize with XmlSerializer.
using System;
using System.Collections.ObjectModel;
using Obvifen.MMS.Entities.Common;
using Obvifen.MMS.Entities.Core;
using Obvifen.MMS.Entities.Participant;
using Obvifen.MMS.Entities.Performance;

namespace Obvifen.MMS.Entities.Common
{
    public class ServiceStatus
    {
        public int StatusCode { get; set; }
        public Collection<string> DetailedMessage { get; set; }
        public string StatusMessage { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Core
{
    public class NameValueParameter
    {
        public string parameterName { get; set; }
        public string parameterValue { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Performance.Interfaces
{
    public interface IEvent
    {
        MMSEvent ParentEvent { get; set; }
        Guid EventID { get; set; }
        Guid TransactionID { get; set; }
        int ServiceID { get; set; }
        string ClientName { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime EndDateTime { get; set; }
        Mode Mode { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Performance
{
    using Obvifen.MMS.Entities.Performance.Interfaces;

    public enum Mode
    {
        PENDING,
        COMPLETED,
        FAILED
    }

    public class MMSEvent : IEvent
    {
        public MMSEvent ParentEvent { get; set; }
        public Guid EventID { get; set; }
        public Guid TransactionID { get; set; }
        public int ServiceID { get; set; }
        public string ClientName { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public Mode Mode { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Participant
{
    public class ParticipantDemographics
    {
        public Collection<Address> addresses { get; set; }
        public ContactName contactName { get; set; }
        public Collection<ContactNumber> contactNumbers { get; set; }
    }

    public class Address
    {
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string city { get; set; }
        public string stateProvince { get; set; }
        public string postalCode { get; set; }
        public string countryCode { get; set; }
    }

    public class ContactName
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
    }

    public class ContactNumber
    {
        public string phoneNumber { get; set; }
    }
}

namespace Obvifen.MMS.Entities.Order
{
    public class SubmitOrdersSearchOptions
    {
        public Collection<OrderEntryRequest> orderEntryRequests { get; set; }
    }

    public class OrderEntryRequest
    {
        public Collection<NameValueParameter> orderCustomizations { get; set; }
        public Collection<InventoryOrderItem> inventoryOrderItems { get; set; }
        public ShipToInfo shipToInfo { get; set; }
    }

    public class InventoryOrderItem
    {
        public Collection<NameValueParameter> itemCustomizations { get; set; }
    }

    public class ShipToInfo
    {
        public ShipToInfoShiptoKey shipToInfoShiptoKey { get; set; }
    }

    public class ShipToInfoShiptoKey
    {
        public RecipientInformation recipientInformation { get; set; }
    }

    public class RecipientInformation
    {
        public ParticipantDemographics contactInformation { get; set; }
    }

    public class SubmitOrdersSearchResult
    {
        public ServiceStatus status { get; set; }
        public Collection<OrderEntryResponse> orderEntryResponses { get; set; }
    }

    public class OrderEntryResponse
    {
        public OrderStatusInfo orderStatusInfo { get; set; }
    }

    public class OrderStatusInfo
    {
        public OrderEntryOrderStatusDetail orderStatusDetail { get; set; }
    }

    public class OrderEntryOrderStatusDetail
    {
        public Collection<ShipToGroupStatus> shipToGroupStatuses { get; set; }
    }

    public class ShipToGroupStatus
    {
        public Collection<OrderEntryOrderLineStatus> orderLineStatuses { get; set; }
    }

    public class OrderEntryOrderLineStatus
    {
        public Collection<OrderItemCustomization> orderItemCustomizations { get; set; }
    }

    public class OrderItemCustomization
    {
        public string customCode { get; set; }
        public string customValue { get; set; }
    }

    public class OrderStatusSearchOptions { }
    public class OrderStatusSearchResult { public ServiceStatus status { get; set; } }
    public class OrderStatusExtendedSearchOptions { }
    public class OrderStatusExtendedSearchResult { public ServiceStatus status { get; set; } }
    public class UpdateOrdersSearchOptions { }
    public class UpdateOrdersSearchResult { public ServiceStatus status { get; set; } }
    public class UpdatePendingFraudOrderSearchOptions { }
    public class UpdatePendingFraudOrderSearchResult { public ServiceStatus status { get; set; } }
    public class CancelOrdersSearchOptions { }
    public class CancelOrdersSearchResult { public ServiceStatus status { get; set; } }
    public class NotifyOrderFulfillmentSearchOptions { }
    public class NotifyOrderFulfillmentSearchResult { public ServiceStatus status { get; set; } }
    public class OrderLinePricingSearchOptions { }
    public class OrderLinePricingSearchResult { public ServiceStatus status { get; set; } }
}
