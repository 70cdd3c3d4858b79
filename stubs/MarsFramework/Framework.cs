// Stand-in for the order platform's framework: the plug-in interface, its call data and the
// error templates. The platform itself is not part of this project.
using Obvifen.MMS.Entities.Order;
using Obvifen.MMS.Entities.Performance.Interfaces;

namespace MarsFramework
{
    /// <summary>Application data the platform hands to every call; the adapter reads none of it.</summary>
    public class ApplicationData
    {
    }
}

namespace MarsFramework.Entities
{
    public class ImplementationDataObject
    {
        public object MethodData { get; set; }
        public ApplicationData appData { get; set; }
        public IEvent iEvent { get; set; }
    }
}

namespace MarsFramework.Interfaces
{
    using MarsFramework.Entities;

    /// <summary>The order operations the platform calls on an order plug-in.</summary>
    public interface IOrderImpl
    {
        OrderStatusSearchResult GetOrderStatus(ImplementationDataObject data);
        OrderStatusExtendedSearchResult GetOrderStatusExtended(ImplementationDataObject data);
        SubmitOrdersSearchResult SubmitOrders(ImplementationDataObject data);
        UpdateOrdersSearchResult UpdateOrders(ImplementationDataObject data);
        UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(ImplementationDataObject data);
        CancelOrdersSearchResult CancelOrders(ImplementationDataObject data);
        NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(ImplementationDataObject data);
        OrderLinePricingSearchResult GetOrderLinePricing(ImplementationDataObject data);
    }
}

namespace MarsFramework.Connectors
{
    public enum Severity
    {
        INFO,
        VERBOSE
    }
}

namespace MarsFramework.Exceptions
{
    /// <summary>
    /// Status templates "code|detail|message". The {placeholders} of a detail are the keys of
    /// the parameters that a plug-in passes with it.
    /// </summary>
    public static class ErrorFields
    {
        public const string SUCCESS = "1000|The request was processed successfully.|Success";
        public const string NOT_IMPLEMENTED = "1100|This operation is not implemented.|Not Implemented";
        public const string PROCESS_FAILURE = "1200|{ExternalServiceCallName} failed with error {ErrorCode}: {ErrorDescription}.|Process Failure";
        public const string INVALID_REQUEST = "1300|The request is missing or not of the expected type.|Invalid Request";
        public const string ORDER_REQUIRED = "1310|An order entry with an item, its customizations and a recipient with an address and a phone number is required.|Order Required";
        public const string MISSING_REQUIRED_FIELD = "1320|A required field is missing: {RequiredFieldName}{MissingFieldName}.|Missing Required Field";
        public const string INVALID_DATA_TYPE = "1330|The value of {InvalidFieldName} is not valid.|Invalid Data Type";
        public const string AUTHENTICATION_FAILURE = "1400|Authentication failed: {AuthenticationError}.|Authentication Failure";
        public const string ACCESS_DENIED = "1410|Access denied: {AccessDenied}.|Access Denied";
        public const string TIMEOUT = "1500|The external service did not answer in time.|Timeout";
        public const string SUBSYTEM_EXCEPTION = "1510|The external service failed: {SystemError}.|Subsystem Exception";
        public const string UNKNOWN_ERROR = "1900|An unknown error occurred.|Unknown Error";
    }
}
