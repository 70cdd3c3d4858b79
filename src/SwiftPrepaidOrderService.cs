/*
 * Translates the platform's order calls into calls on the prepaid provider's promocode web service
 * and turns the provider's replies back into platform results. Each public IOrderImpl method
 * unwraps the ImplementationDataObject, passes its payload, application data and event to a
 * private overload of the same name, and turns any exception into a PROCESS_FAILURE status.
 * SubmitOrders validates the request, builds a GetPromocodeRequest from the first order entry and
 * item, calls the provider, and maps the reply or its error code to a ServiceStatus. A "Duplicate
 * Payment ID" reply is followed by a GetStatus lookup. Every status comes from PopulateStatus, and
 * each provider call is tracked by a child event written before and after it.
 */
using MarsFramework;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Obvifen.MMS.Entities.Common;
using Obvifen.MMS.Entities.Order;
using Obvifen.MMS.Entities.Core;
using Obvifen.MMS.Entities.Performance;
using Obvifen.MMS.Entities.Performance.Interfaces;
using MarsFramework.Connectors;
using MarsFramework.Cryptography;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using MarsFramework.Exceptions;
using MarsFramework.Helpers;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Xml.Linq;
using Obvifen.MMS.Entities.Participant;
using System.Web.Script.Serialization;

namespace SwiftPrepaid
{
    /// <summary>
    /// Adapter between the platform's order interface and the prepaid provider's web service. Only
    /// SubmitOrders calls the provider. Every other operation answers with a NOT_IMPLEMENTED
    /// status. Per-call state lives in instance fields (marsEvent, providerEvent,
    /// OriginalObvifenTransactionId), so each private operation sets marsEvent before anything
    /// else reads it.
    /// </summary>
    public class SwiftPrepaidOrderService : MarshalByRefObject, IDisposable, IOrderImpl
    {
        /// <summary>
        /// Pipe-separated country codes that TrimZipCode compares exactly and case-sensitively. For
        /// these countries BuildSubmitOrdersRequest cuts the postal code to ZipCodeLength
        /// characters, and every other country keeps its full postal code.
        /// </summary>
        private string ListOfCountriesToTrim = "USA|PRI|GUM|VIR|MNP|ASM";
        /// <summary>
        /// Number of leading postal-code characters kept for the countries in
        /// ListOfCountriesToTrim. For example, "12345-6789" is sent as "12345".
        /// </summary>
        private int ZipCodeLength = 5;
        /// <summary>
        /// Joins RedemptionSite and RedemptionLink into the single AccessUrl value returned to the
        /// platform. For example, site "S" and link "L" give "S::L".
        /// </summary>
        const string strRedemptionSeparator = "::";
        /// <summary>
        /// Set by BuildSubmitOrdersRequest and read after the provider call by
        /// ProcessSubmitOrdersResponse, so it carries the unaltered transaction id across that
        /// call. Because it is an instance field, two overlapping SubmitOrders calls on one
        /// instance would overwrite each other's value.
        /// </summary>
        private string OriginalObvifenTransactionId;
        /// <summary>
        /// Event of the platform call in progress. Each private operation assigns it before doing
        /// anything else, and the catch blocks of the public wrappers log against whatever value it
        /// holds when the exception arrives.
        /// </summary>
        private IEvent marsEvent;
        /// <summary>
        /// Child event for the provider call in progress. InitializeProviderEvent creates it and
        /// UpdateProviderEvent closes it. The GetStatus recovery replaces it with a new child
        /// event, so later updates in the same call refer to the recovery event.
        /// </summary>
        private IEvent providerEvent;
        
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        #region IOrderImpl Members
        /// <summary>
        /// Casts MethodData with as, so a payload of another type reaches the private overload as
        /// null. That overload never reads the request, so the caller still gets NOT_IMPLEMENTED.
        /// </summary>
        public OrderStatusSearchResult GetOrderStatus(ImplementationDataObject data)
        {
            OrderStatusSearchResult response = null;

            try
            {
                // Any exception from the private overload, including one it rethrows, lands in the
                // catch below and becomes a status instead of propagating to the caller.
                response = GetOrderStatus(data.MethodData as OrderStatusSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                #region Catch

                // A throw from the inner call leaves response unassigned, so a new result object
                // is created to carry the failure status.
                if (response == null)
                    response = new OrderStatusSearchResult();

                // These keys act as substitution tokens for PopulateStatus, which replaces each
                // key that appears in the PROCESS_FAILURE detail text with the value given here.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "SwiftPrepaid");
                parameters.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");

                response.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                // The exception is written only to the log at VERBOSE. The caller receives just
                // the PROCESS_FAILURE status and never sees the exception itself.
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);

                return response;

                #endregion Catch
            }

            return response;
        }

        /// <summary>
        /// Same unwrap, delegate and convert pattern as GetOrderStatus. A payload that is not
        /// OrderStatusExtendedSearchOptions arrives as null and is ignored.
        /// </summary>
        public OrderStatusExtendedSearchResult GetOrderStatusExtended(ImplementationDataObject data)
        {
            OrderStatusExtendedSearchResult response = null;

            try
            {
                response = GetOrderStatusExtended(data.MethodData as OrderStatusExtendedSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                #region Catch

                if (response == null)
                    response = new OrderStatusExtendedSearchResult();

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "SwiftPrepaid");
                parameters.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");

                response.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);

                return response;

                #endregion Catch
            }

            return response;
        }

        /// <summary>
        /// Entry point for the one operation that reaches the provider. Exceptions from validating,
        /// building or mapping land in the catch below. Failures of the remote call itself are
        /// caught further down and come back inside the result's status instead.
        /// </summary>
        public SubmitOrdersSearchResult SubmitOrders(ImplementationDataObject data)
        {
            SubmitOrdersSearchResult response = null;

            try
            {

                // A MethodData that is not SubmitOrdersSearchOptions arrives as null. Validation
                // answers it with INVALID_REQUEST rather than an exception.
                response = SubmitOrders(data.MethodData as SubmitOrdersSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                #region Catch

                if (response == null)
                    response = new SubmitOrdersSearchResult();

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "SwiftPrepaid");
                parameters.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");

                // The same PROCESS_FAILURE status is used whether the failure happened during
                // validation, request building or reply mapping, so the log entry below is the
                // only record of which step failed.
                response.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);

                return response;

                #endregion Catch
            }

            return response;
        }

        /// <summary>
        /// Unwrap and delegate. Any exception is converted to PROCESS_FAILURE in the catch below.
        /// </summary>
        public UpdateOrdersSearchResult UpdateOrders(ImplementationDataObject data)
        {
            UpdateOrdersSearchResult response = null;

            try
            {
                response = UpdateOrders(data.MethodData as UpdateOrdersSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                #region Catch

                if (response == null)
                    response = new UpdateOrdersSearchResult();

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "SwiftPrepaid");
                parameters.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");

                response.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);

                return response;

                #endregion Catch
            }

            return response;
        }

        /// <summary>
        /// Unwrap and delegate. Any exception is converted to PROCESS_FAILURE in the catch below.
        /// </summary>
        public UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(ImplementationDataObject data)
        {
            UpdatePendingFraudOrderSearchResult response = null;

            try
            {
                response = UpdatePendingFraudOrder(data.MethodData as UpdatePendingFraudOrderSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                #region Catch

                if (response == null)
                    response = new UpdatePendingFraudOrderSearchResult();

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "SwiftPrepaid");
                parameters.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");

                response.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);

                return response;

                #endregion Catch
            }

            return response;
        }

        /// <summary>
        /// Unwrap and delegate. Any exception is converted to PROCESS_FAILURE in the catch below.
        /// </summary>
        public CancelOrdersSearchResult CancelOrders(ImplementationDataObject data)
        {
            CancelOrdersSearchResult response = null;

            try
            {
                response = CancelOrders(data.MethodData as CancelOrdersSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                #region Catch

                if (response == null)
                    response = new CancelOrdersSearchResult();

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "SwiftPrepaid");
                parameters.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");

                response.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);

                return response;

                #endregion Catch
            }

            return response;
        }

        /// <summary>
        /// Unwrap and delegate. Any exception is converted to PROCESS_FAILURE in the catch below.
        /// </summary>
        public NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(ImplementationDataObject data)
        {
            NotifyOrderFulfillmentSearchResult response = null;

            try
            {
                response = NotifyOrderFulfillment(data.MethodData as NotifyOrderFulfillmentSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                #region Catch

                if (response == null)
                    response = new NotifyOrderFulfillmentSearchResult();

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "SwiftPrepaid");
                parameters.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");

                response.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);

                return response;

                #endregion Catch
            }

            return response;
        }

        /// <summary>
        /// Unwrap and delegate. Any exception is converted to PROCESS_FAILURE in the catch below.
        /// </summary>
        public OrderLinePricingSearchResult GetOrderLinePricing(ImplementationDataObject data)
        {
            OrderLinePricingSearchResult response = null;

            try
            {
                response = GetOrderLinePricing(data.MethodData as OrderLinePricingSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                #region Catch

                if (response == null)
                    response = new OrderLinePricingSearchResult();

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "SwiftPrepaid");
                parameters.Add("ErrorCode", GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");

                response.status = PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);

                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);

                return response;

                #endregion Catch
            }

            return response;
        }

        #endregion

        /// <summary>
        /// Answers with NOT_IMPLEMENTED without reading the request or application data. The status
        /// is built with no parameters, so its detail text keeps any brace placeholders it
        /// contains.
        /// </summary>
        private OrderStatusSearchResult GetOrderStatus(OrderStatusSearchOptions request, ApplicationData appData, IEvent iEvent)
        {
            OrderStatusSearchResult response = null;
            try
            {

                // Assigned first so that the log entry below and the wrapper's catch block both
                // use this call's event.
                marsEvent = iEvent;

                response = new OrderStatusSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                // The whole result object, carrying only its NOT_IMPLEMENTED status, is passed to
                // the log.
                EventServiceHelper.MakeLogEntry("OrderStatusResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.INFO);
            }
            catch
            {
                // Rethrown unchanged. The public wrapper converts it into a PROCESS_FAILURE
                // status.
                throw;
            }

            return response;
        }

        /// <summary>
        /// Answers with NOT_IMPLEMENTED without reading the request, after taking the call's event
        /// for logging.
        /// </summary>
        private OrderStatusExtendedSearchResult GetOrderStatusExtended(OrderStatusExtendedSearchOptions request, ApplicationData appData, IEvent iEvent)
        {
            OrderStatusExtendedSearchResult response = null;
            try
            {
                marsEvent = iEvent;

                response = new OrderStatusExtendedSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("GetOrderStatusExtendedResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.INFO);
            }
            catch
            {
                throw;
            }

            return response;
        }

        /// <summary>
        /// Answers with NOT_IMPLEMENTED without reading the request, after taking the call's event
        /// for logging.
        /// </summary>
        private UpdateOrdersSearchResult UpdateOrders(UpdateOrdersSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            UpdateOrdersSearchResult response = null;
            try
            {
                marsEvent = iEvent;

                response = new UpdateOrdersSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("UpdateOrdersResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.INFO);
            }
            catch
            {
                throw;
            }

            return response;
        }

        /// <summary>
        /// Answers with NOT_IMPLEMENTED without reading the request, after taking the call's event
        /// for logging.
        /// </summary>
        private UpdatePendingFraudOrderSearchResult UpdatePendingFraudOrder(UpdatePendingFraudOrderSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            UpdatePendingFraudOrderSearchResult response = null;
            try
            {
                marsEvent = iEvent;

                response = new UpdatePendingFraudOrderSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("UpdatePendingFraudOrderResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.INFO);
            }
            catch
            {
                throw;
            }

            return response;
        }

        /// <summary>
        /// Answers with NOT_IMPLEMENTED without reading the request, after taking the call's event
        /// for logging.
        /// </summary>
        private CancelOrdersSearchResult CancelOrders(CancelOrdersSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            CancelOrdersSearchResult response = null;
            try
            {
                marsEvent = iEvent;

                response = new CancelOrdersSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("CancelOrdersResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.INFO);
            }
            catch
            {
                throw;
            }

            return response;
        }

        /// <summary>
        /// Answers with NOT_IMPLEMENTED without reading the request, after taking the call's event
        /// for logging.
        /// </summary>
        private NotifyOrderFulfillmentSearchResult NotifyOrderFulfillment(NotifyOrderFulfillmentSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            NotifyOrderFulfillmentSearchResult response = null;
            try
            {
                marsEvent = iEvent;

                response = new NotifyOrderFulfillmentSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("NotifyOrderFulfillmentResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.INFO);
            }
            catch
            {
                throw;
            }

            return response;
        }

        /// <summary>
        /// Answers with NOT_IMPLEMENTED without reading the request, after taking the call's event
        /// for logging.
        /// </summary>
        private OrderLinePricingSearchResult GetOrderLinePricing(OrderLinePricingSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            OrderLinePricingSearchResult response = null;
            try
            {
                marsEvent = iEvent;

                response = new OrderLinePricingSearchResult();
                response.status = PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("GetOrderLinePricingResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, response, Severity.INFO);
            }
            catch
            {
                throw;
            }

            return response;
        }

        #region SubmitOrders
        /// <summary>
        /// Runs validate, build and call in that order. The builder indexes the first order entry,
        /// item, address and phone number without null checks, so skipping validation would turn a
        /// malformed request into an exception and a PROCESS_FAILURE instead of a specific status.
        /// </summary>
        private SubmitOrdersSearchResult SubmitOrders(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData appData, IEvent iEvent)
        {
            SubmitOrdersSearchResult submitOrdersResponse = null;
            GetPromocodeRequest submitOrdersRequest = null;
            try
            {
                // Must be set before the provider call, because InitializeProviderEvent takes the
                // client name and parent event from this field.
                marsEvent = iEvent;

                ServiceStatus validateServiceStatus = ValidateSubmitOrdersRequest(submitOrdersSearchOptions, appData);
                // Compares numbers, not text. The validation status code is checked against the
                // leading number of the SUCCESS string, so INVALID_REQUEST and ORDER_REQUIRED both
                // fall into the else branch.
                if (validateServiceStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    submitOrdersRequest = BuildSubmitOrdersRequest(submitOrdersSearchOptions, appData);
                    // Builds the request and calls the provider. Remote failures come back inside
                    // the result's status rather than as exceptions.
                    submitOrdersResponse = ProcessSubmitOrdersResponse(submitOrdersRequest);
                }
                else
                {
                    // On failed validation no request is built and the provider is never called.
                    // The result then carries only the validation status and no order entries.
                    submitOrdersResponse = InitializeSubmitOrdersResponse();
                    submitOrdersResponse.status = validateServiceStatus;
                }
            }
            catch
            {
                throw;
            }
            return submitOrdersResponse;
        }

        /// <summary>
        /// Returns a new result with neither status nor order entries set. The caller fills in the
        /// status.
        /// </summary>
        private SubmitOrdersSearchResult InitializeSubmitOrdersResponse()
        {
            SubmitOrdersSearchResult response = null;
            try
            {
                response = new SubmitOrdersSearchResult();
            }
            catch
            {
                throw;
            }
            return response;
        }

        /// <summary>
        /// Checks only the structure that BuildSubmitOrdersRequest indexes directly. There must be
        /// at least one order entry, its first entry must have at least one inventory item, and
        /// that item must have at least one customization, and its recipient must have at least one
        /// address and one contact number. Entries and items after index 0 are never checked or
        /// sent. A null request gives INVALID_REQUEST, and any missing level gives
        /// ORDER_REQUIRED.
        /// </summary>
        private ServiceStatus ValidateSubmitOrdersRequest(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData appData)
        {
            ServiceStatus serviceStatus = null;
            try
            {
                // A null payload, which is also what a wrongly typed MethodData becomes, gets
                // INVALID_REQUEST and nothing else is checked.
                if (submitOrdersSearchOptions == null)
                {
                    serviceStatus = PopulateStatus(ErrorFields.INVALID_REQUEST, null, true);
                    return serviceStatus;
                }

                // The conditions short-circuit from left to right, so an index such as
                // inventoryOrderItems[0] is read only after the earlier checks proved the list
                // non-empty. The null-conditional chain treats a missing shipToInfo, key,
                // recipient or contact record as a count of zero.
                if (submitOrdersSearchOptions.orderEntryRequests == null || submitOrdersSearchOptions.orderEntryRequests.Count == 0 ||
                    submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems == null || submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems.Count == 0 ||
                    submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations == null || submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations.Count == 0 ||
                    (submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo?.shipToInfoShiptoKey?.recipientInformation?.contactInformation?.addresses?.Count ?? 0) == 0 ||
                    (submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo?.shipToInfoShiptoKey?.recipientInformation?.contactInformation?.contactNumbers?.Count ?? 0) == 0)
                {
                    serviceStatus = PopulateStatus(ErrorFields.ORDER_REQUIRED, null, true);
                    return serviceStatus;
                }

                // Reached only when every required level has at least one element.
                serviceStatus = PopulateStatus(ErrorFields.SUCCESS, null, true);
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Builds the provider request from configuration and from the first entry's order
        /// customizations, the first item's customizations, and the first recipient's address and
        /// phone. Customization lookups match parameterName exactly and case-sensitively, and take
        /// the first entry when a name repeats. A missing customization usually becomes an empty
        /// string.
        /// </summary>
        private GetPromocodeRequest BuildSubmitOrdersRequest(SubmitOrdersSearchOptions submitOrdersSearchOptions, ApplicationData applicationData)
        {
            GetPromocodeRequest swiftPrepaidRequest = null;
            
            try
            {
                swiftPrepaidRequest = new GetPromocodeRequest();

                // This guard repeats part of validation. When it fails, the method returns a new,
                // empty request rather than null.
                if (submitOrdersSearchOptions != null && submitOrdersSearchOptions.orderEntryRequests != null && submitOrdersSearchOptions.orderEntryRequests.Count > 0)
                {
                    #region header request


                    string encryptedPassword = string.Empty;
                    Collection<NameValueParameter> inventoryOrderItemscustomizations = null, orderCustomizations = null;
                    ParticipantDemographics participantDemographics = null;
                    #region header request
                    // Reads index 0 of items and its customizations directly, relying on
                    // ValidateSubmitOrdersRequest having proved these lists non-empty.
                    inventoryOrderItemscustomizations = submitOrdersSearchOptions.orderEntryRequests[0].inventoryOrderItems[0].itemCustomizations;
                    orderCustomizations = submitOrdersSearchOptions.orderEntryRequests[0].orderCustomizations;
                    // Dereferences the ship-to chain without null checks. This holds only after
                    // validation has confirmed that the contact record exists.
                    participantDemographics = submitOrdersSearchOptions.orderEntryRequests[0].shipToInfo.shipToInfoShiptoKey.recipientInformation.contactInformation;
                    #endregion 

                    //Account Settings
                    if (ConfigurationManager.AppSettings["SwiftPrepaidPass"] != null)
                    {
                        encryptedPassword = ConfigurationManager.AppSettings["SwiftPrepaidPass"] != null ? ConfigurationManager.AppSettings["SwiftPrepaidPass"] : string.Empty;
                        // When SwiftPrepaidPass is present, it must be valid Base64, otherwise
                        // Convert.FromBase64String throws and the public wrapper returns
                        // PROCESS_FAILURE. When the setting is absent, Password keeps its default
                        // value.
                        swiftPrepaidRequest.Password = AESEncryptionDecryption.DecryptStringFromBytes_Aes(Convert.FromBase64String(encryptedPassword));
                    }
                    // A missing SwiftPrepaidUserID or SwiftPrepaidClientID setting becomes an
                    // empty string rather than null.
                    swiftPrepaidRequest.UserId = ConfigurationManager.AppSettings["SwiftPrepaidUserID"] != null ? ConfigurationManager.AppSettings["SwiftPrepaidUserID"] : string.Empty;
                    swiftPrepaidRequest.ClientId = ConfigurationManager.AppSettings["SwiftPrepaidClientID"] != null ? ConfigurationManager.AppSettings["SwiftPrepaidClientID"] : string.Empty;

                    // Read before ClientData7 and PaymentReferenceId, which both depend on it. It
                    // is an empty string when the item has no ObvifenTransactionId customization.
                    OriginalObvifenTransactionId = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("ObvifenTransactionId")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("ObvifenTransactionId")).parameterValue : string.Empty : string.Empty;

                    //Order Level Details
                    swiftPrepaidRequest.EndClientId = swiftPrepaidRequest.ClientData2 = orderCustomizations != null && orderCustomizations.Count > 0 ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderSubclient")) != null ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderSubclient")).parameterValue : string.Empty : string.Empty;
                    // Order-level values come from orderCustomizations, not from the item list.
                    // ClientData1, 3, 4 and 5 take OrderClient, OrderProduct, OrderSegment and
                    // OrderProjectNumber, while EndClientId and ClientData2 both receive
                    // OrderSubclient. A null or empty orderCustomizations leaves all of them
                    // empty.
                    swiftPrepaidRequest.ClientData1 = orderCustomizations != null && orderCustomizations.Count > 0 ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderClient")) != null ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderClient")).parameterValue : string.Empty : string.Empty;
                    swiftPrepaidRequest.ClientData3 = orderCustomizations != null && orderCustomizations.Count > 0 ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderProduct")) != null ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderProduct")).parameterValue : string.Empty : string.Empty;
                    swiftPrepaidRequest.ClientData4 = orderCustomizations != null && orderCustomizations.Count > 0 ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderSegment")) != null ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderSegment")).parameterValue : string.Empty : string.Empty;
                    swiftPrepaidRequest.ClientData5 = orderCustomizations != null && orderCustomizations.Count > 0 ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderProjectNumber")) != null ? orderCustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderProjectNumber")).parameterValue : string.Empty : string.Empty;

                    //item details
                    swiftPrepaidRequest.ClientData6 = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("SourceCode")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("SourceCode")).parameterValue : string.Empty : string.Empty;

                    // Hyphens become 'x', so an id "ab-12-cd" is sent as "abx12xcd", and an empty
                    // id stays empty. The unaltered id is what ProcessSubmitOrdersResponse returns
                    // to the platform.
                    swiftPrepaidRequest.ClientData7 = OriginalObvifenTransactionId.Replace("-", "x");

                    // A null list or no match gives an empty string. Unlike the ternary lookups, a
                    // matching entry whose value is null also gives an empty string here.
                    swiftPrepaidRequest.ClientData8 = inventoryOrderItemscustomizations?.FirstOrDefault(p => p.parameterName.Equals("TRNDESCRIP"))?.parameterValue ?? string.Empty;

                    swiftPrepaidRequest.ClientData9 = inventoryOrderItemscustomizations?.FirstOrDefault(p => p.parameterName.Equals("INDICATIV1"))?.parameterValue ?? string.Empty;

                    swiftPrepaidRequest.ClientData10 = inventoryOrderItemscustomizations?.FirstOrDefault(p => p.parameterName.Equals("INDICATIV2"))?.parameterValue ?? string.Empty;

                    // LocationId, IssuanceProductId and PromocodeProgramId come from LOCATIONID,
                    // ISSPRODID and PROGRAMID. Bad values are reported by the provider through
                    // codes such as IL, II and IP.
                    swiftPrepaidRequest.LocationId = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("LOCATIONID")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("LOCATIONID")).parameterValue : string.Empty : string.Empty;

                    swiftPrepaidRequest.IssuanceProductId = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("ISSPRODID")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("ISSPRODID")).parameterValue : string.Empty : string.Empty;

                    swiftPrepaidRequest.PromocodeProgramId = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("PROGRAMID")).parameterValue : string.Empty : string.Empty;

                    //Reward Issuance Details
                    swiftPrepaidRequest.DistributionTemplate = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("TEMPLATE")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("TEMPLATE")).parameterValue : string.Empty : string.Empty;

                    // EmailMessage and RedemptionMessage come from EMAILMSG and REDEEMMSG. A match
                    // with a null value stays null in these ternary lookups.
                    swiftPrepaidRequest.EmailMessage = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("EMAILMSG")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("EMAILMSG")).parameterValue : string.Empty : string.Empty;

                    swiftPrepaidRequest.RedemptionMessage = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("REDEEMMSG")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("REDEEMMSG")).parameterValue : string.Empty : string.Empty;
                    // Only carrier messages 2 and 3 are filled from SHIPMSG2 and SHIPMSG3.
                    swiftPrepaidRequest.CarrierMessage2 = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("SHIPMSG2")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("SHIPMSG2")).parameterValue : string.Empty : string.Empty;
                    swiftPrepaidRequest.CarrierMessage3 = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("SHIPMSG3")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("SHIPMSG3")).parameterValue : string.Empty : string.Empty;
                    // ITEMVALUE is passed through as text with no numeric parsing, so a bad amount
                    // surfaces only as a provider code such as IA, LA or HA.
                    swiftPrepaidRequest.Amount = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("ITEMVALUE")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("ITEMVALUE")).parameterValue : string.Empty : string.Empty;

                    // ParticipantId comes from CARDPAXNBR. Provider codes RA, RI and RV report
                    // problems with it.
                    swiftPrepaidRequest.ParticipantId = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("CARDPAXNBR")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("CARDPAXNBR")).parameterValue : string.Empty : string.Empty;

                    // Uses the same transformed id as ClientData7.
                    // BuildGetStatusForDuplicatePaymentID copies this value into the GetStatus
                    // request after a "Duplicate Payment ID" reply.
                    swiftPrepaidRequest.PaymentReferenceId = OriginalObvifenTransactionId.Replace("-", "x");

                    swiftPrepaidRequest.Customer = new Customer();
                    // Only addresses[0] and contactNumbers[0] are used. Any further addresses or
                    // numbers in the request are ignored.
                    swiftPrepaidRequest.Customer.Address1 = participantDemographics.addresses[0].addressLine1;
                    swiftPrepaidRequest.Customer.Address2 = participantDemographics.addresses[0].addressLine2;
                    swiftPrepaidRequest.Customer.City = participantDemographics.addresses[0].city;
                    swiftPrepaidRequest.Customer.CountryCode = participantDemographics.addresses[0].countryCode;
                    // EmailAddress comes from the item's EMAILRCPNT customization rather than from
                    // the contact record.
                    swiftPrepaidRequest.Customer.EmailAddress = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("EMAILRCPNT")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("EMAILRCPNT")).parameterValue : string.Empty : string.Empty;
                    swiftPrepaidRequest.Customer.FirstName = participantDemographics.contactName.firstName;
                    swiftPrepaidRequest.Customer.LastName = participantDemographics.contactName.lastName;
                    // Language comes from the item's OrderLocale customization. The provider
                    // reports unusable values with codes LI or LS.
                    swiftPrepaidRequest.Customer.Language = inventoryOrderItemscustomizations != null && inventoryOrderItemscustomizations.Count > 0 ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderLocale")) != null ? inventoryOrderItemscustomizations.FirstOrDefault(p => p.parameterName.Equals("OrderLocale")).parameterValue : string.Empty : string.Empty;
                    swiftPrepaidRequest.Customer.PhoneNumber = participantDemographics.contactNumbers[0].phoneNumber;
                    swiftPrepaidRequest.Customer.PostalCode = participantDemographics.addresses[0].postalCode;
                    // Overwrites the postal code assigned just above. For a country in
                    // ListOfCountriesToTrim the first ZipCodeLength characters are kept, so "USA"
                    // with "12345-6789" gives "12345". Other countries keep the full value. A
                    // listed country's postal code needs at least five characters, otherwise
                    // Substring throws and the wrapper returns PROCESS_FAILURE.
                    if (TrimZipCode(participantDemographics.addresses[0].countryCode))
                        swiftPrepaidRequest.Customer.PostalCode = participantDemographics.addresses[0].postalCode.Substring(0, ZipCodeLength);
                    else
                        swiftPrepaidRequest.Customer.PostalCode = participantDemographics.addresses[0].postalCode;
                    // State is copied unchanged from the first address.
                    swiftPrepaidRequest.Customer.State = participantDemographics.addresses[0].stateProvince;

                    #endregion

                }
            }
            catch
            {
                throw;
            }

            return swiftPrepaidRequest;
        }

        /// <summary>
        /// Returns true only for an exact, case-sensitive match against ListOfCountriesToTrim. For
        /// example, "USA" gives true, while "usa", "CAN" and null give false.
        /// </summary>
        private bool TrimZipCode(string strCountryCode)
        {
            bool trimZipCode = false;

            char[] splitter = { '|' };
            string[] strCountryList;
            // The list is split again on every call, so changing the field changes the countries
            // trimmed.
            strCountryList = ListOfCountriesToTrim.Split(splitter);

            foreach (string str in strCountryList)
            {
                if (str == strCountryCode)
                {
                    trimZipCode = true;
                    break;
                }
            }

            return trimZipCode;
        }


        /// <summary>
        /// Calls the provider and turns a successful reply into one order entry holding one ship-to
        /// group with one order line. That line's customizations carry the transaction ids,
        /// promocode, amount, expiry and access link. On failure only the status is set and
        /// orderEntryResponses stays unset.
        /// </summary>
        private SubmitOrdersSearchResult ProcessSubmitOrdersResponse(GetPromocodeRequest swiftPrepaidRequest)
        {
            try
            {
                ServiceStatus serviceCallStatus;
                GetPromocodeResponse swiftPrepaidResponse;

                SubmitOrdersSearchResult marsResponse = new SubmitOrdersSearchResult();
                // The status comes back through the out parameter because the response object
                // alone does not tell a timeout from an invalid reply.
                swiftPrepaidResponse = InvokeSwiftPrepaidForSubmitOrders(swiftPrepaidRequest, out serviceCallStatus);

                // SUCCESS here means the provider reported Status Valid, either directly or
                // through the duplicate-payment recovery.
                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    #region Call Success

                    if (swiftPrepaidResponse != null)
                    {
                        Collection<OrderEntryResponse> marsOrderEntryResponses = new Collection<OrderEntryResponse>();

                        OrderEntryResponse marsOrderEntryResponse = new OrderEntryResponse();
                        marsOrderEntryResponse.orderStatusInfo = new OrderStatusInfo();
                        marsOrderEntryResponse.orderStatusInfo.orderStatusDetail = new OrderEntryOrderStatusDetail();
                        marsOrderEntryResponse.orderStatusInfo.orderStatusDetail.shipToGroupStatuses = new Collection<ShipToGroupStatus>();

                        ShipToGroupStatus marsShipToGroupStatus = new ShipToGroupStatus();
                        marsShipToGroupStatus.orderLineStatuses = new Collection<OrderEntryOrderLineStatus>();

                        OrderEntryOrderLineStatus marsOrderEntryOrderLineStatus = new OrderEntryOrderLineStatus();
                        marsOrderEntryOrderLineStatus.orderItemCustomizations = new Collection<OrderItemCustomization>();

                        // Returns the untransformed id captured by BuildSubmitOrdersRequest, not
                        // the hyphen-replaced value sent to the provider.
                        marsOrderEntryOrderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "ObvifenTransactionId", customValue = OriginalObvifenTransactionId });
                        // The provider's own transaction id and its promocode are returned under
                        // VendorTransactionId and PrimaryId.
                        marsOrderEntryOrderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "VendorTransactionId", customValue = swiftPrepaidResponse.TransactionId });
                        marsOrderEntryOrderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "PrimaryId", customValue = swiftPrepaidResponse.Promocode });
                        marsOrderEntryOrderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "Amount", customValue = swiftPrepaidResponse.Amount });
                        // The / in this custom format is the current culture's date separator, so
                        // the exact text depends on the thread culture.
                        marsOrderEntryOrderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "ExpirationDate", customValue = swiftPrepaidResponse.ExpirationDate.ToString("MM/dd/yyyy") });
                        marsOrderEntryOrderLineStatus.orderItemCustomizations.Add(new OrderItemCustomization { customCode = "AccessUrl", customValue = swiftPrepaidResponse.RedemptionSite + strRedemptionSeparator + swiftPrepaidResponse.RedemptionLink });

                        marsShipToGroupStatus.orderLineStatuses.Add(marsOrderEntryOrderLineStatus);
                        marsOrderEntryResponse.orderStatusInfo.orderStatusDetail.shipToGroupStatuses.Add(marsShipToGroupStatus);
                        marsOrderEntryResponses.Add(marsOrderEntryResponse);
                        marsResponse.orderEntryResponses = marsOrderEntryResponses;

                        // Built with an empty dictionary, so any brace placeholders in the SUCCESS
                        // detail text are left as they are.
                        marsResponse.status = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                    }
                    else
                        marsResponse.status = GetMarsStatusFromSwiftPrepaidResponse(swiftPrepaidResponse.ResponseCode, swiftPrepaidResponse.ResponseMessage, swiftPrepaidResponse.SwiftErrorReason);

                    #endregion Call Success
                }
                else
                {
                    #region Call Failed

                    // The call failed, so the status from the invoke step is passed through
                    // unchanged. It is TIMEOUT, SUBSYTEM_EXCEPTION or a mapped provider code.
                    marsResponse.status = serviceCallStatus;

                    #endregion Call Failed
                }

                return marsResponse;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Copies the account, client-data, product and reference fields so that GetStatus names
        /// the same transaction. The Customer details, ParticipantId, DistributionTemplate and
        /// message fields of the original request are not carried over. Password is copied as the
        /// real value, because the invoke step restored it after logging.
        /// </summary>
        private GetStatusRequest BuildGetStatusForDuplicatePaymentID(GetPromocodeRequest swiftPrepaidRequest)
        {
            GetStatusRequest swiftPrepaidGetStatusRequest = new GetStatusRequest();

            swiftPrepaidGetStatusRequest.Amount = swiftPrepaidRequest.Amount;
            swiftPrepaidGetStatusRequest.ClientData1 = swiftPrepaidRequest.ClientData1;
            swiftPrepaidGetStatusRequest.ClientData10 = swiftPrepaidRequest.ClientData10;
            swiftPrepaidGetStatusRequest.ClientData2 = swiftPrepaidRequest.ClientData2;
            swiftPrepaidGetStatusRequest.ClientData3 = swiftPrepaidRequest.ClientData3;
            swiftPrepaidGetStatusRequest.ClientData4 = swiftPrepaidRequest.ClientData4;
            swiftPrepaidGetStatusRequest.ClientData5 = swiftPrepaidRequest.ClientData5;
            swiftPrepaidGetStatusRequest.ClientData6 = swiftPrepaidRequest.ClientData6;
            swiftPrepaidGetStatusRequest.ClientData7 = swiftPrepaidRequest.ClientData7;
            swiftPrepaidGetStatusRequest.ClientData8 = swiftPrepaidRequest.ClientData8;
            swiftPrepaidGetStatusRequest.ClientData9 = swiftPrepaidRequest.ClientData9;
            swiftPrepaidGetStatusRequest.ClientId = swiftPrepaidRequest.ClientId;
            swiftPrepaidGetStatusRequest.EndClientId = swiftPrepaidRequest.EndClientId;
            swiftPrepaidGetStatusRequest.IssuanceProductId = swiftPrepaidRequest.IssuanceProductId;
            swiftPrepaidGetStatusRequest.LocationId = swiftPrepaidRequest.LocationId;
            swiftPrepaidGetStatusRequest.MainUserName = swiftPrepaidRequest.MainUserName;
            swiftPrepaidGetStatusRequest.Password = swiftPrepaidRequest.Password;
            swiftPrepaidGetStatusRequest.PaymentReferenceId = swiftPrepaidRequest.PaymentReferenceId;
            swiftPrepaidGetStatusRequest.PromocodeProgramId = swiftPrepaidRequest.PromocodeProgramId;
            swiftPrepaidGetStatusRequest.UserId = swiftPrepaidRequest.UserId;

            return swiftPrepaidGetStatusRequest;
        }
        /// <summary>
        /// Mirrors InvokeSwiftPrepaidForSubmitOrders for the GetStatus operation. It creates its
        /// own client and provider event, logs the request without its password, and maps the
        /// reply. Exceptions are caught and reported through serviceCallStatus with a null result.
        /// </summary>
        private GetStatusResponse InvokeGetStatusForDuplicatePaymentID(GetStatusRequest swiftPrepaidGetStatusRequest, out ServiceStatus serviceCallStatus)
        {
            GetStatusResponse swiftPrepaidGetStatusResponse = null;
            PCService_DefClient swiftPrepaidService = new PCService_DefClient();

            serviceCallStatus = new ServiceStatus();

            try
            {

                // Creates a fresh child event, which replaces providerEvent, so the GetPromoCode
                // event is no longer reachable through the field.
                InitializeProviderEvent(marsEvent, "GetStatus");

                // Password is cleared only while the request is logged and is restored before the
                // call. The log entry therefore lacks it while the provider still receives it.
                string password = swiftPrepaidGetStatusRequest.Password;
                swiftPrepaidGetStatusRequest.Password = null;
                EventServiceHelper.MakeLogEntry("Calling GetStatus", providerEvent, AppDomain.CurrentDomain.FriendlyName, swiftPrepaidGetStatusRequest, Severity.INFO);
                swiftPrepaidGetStatusRequest.Password = password;

                // The start time is reset after logging so that the event measures only the remote
                // call.
                providerEvent.StartDateTime = DateTime.Now;

                swiftPrepaidGetStatusResponse = swiftPrepaidService.GetStatus(swiftPrepaidGetStatusRequest);

                // The reply is serialized to XML and passed through MaskSensitiveInfo before
                // logging, so configured elements are blanked in the log only, never in the reply
                // object itself.
                EventServiceHelper.MakeLogEntry("Received SubmitOrders Response from SwiftPrepaid", providerEvent, AppDomain.CurrentDomain.FriendlyName, MaskSensitiveInfo(SerializeObject(swiftPrepaidGetStatusResponse)), Severity.INFO);

                // Marked COMPLETED whenever a reply arrives, even when that reply reports an
                // error. FAILED is used only when the call throws.
                UpdateProviderEvent(Mode.COMPLETED);
                // Case-insensitive comparison, so "VALID" and "valid" both count as success.
                if (swiftPrepaidGetStatusResponse.Status.ToUpper() == "Valid".ToUpper())
                {
                    serviceCallStatus = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                }
                else
                {
                    // A non-valid GetStatus reply is mapped by its ResponseCode in the same way as
                    // a GetPromocode reply.
                    serviceCallStatus = GetMarsStatusFromSwiftPrepaidResponse(swiftPrepaidGetStatusResponse.ResponseCode, swiftPrepaidGetStatusResponse.ResponseMessage, swiftPrepaidGetStatusResponse.SwiftErrorReason);
                    EventServiceHelper.MakeLogEntry("Error received from SwiftPrepaid", providerEvent, AppDomain.CurrentDomain.FriendlyName, swiftPrepaidGetStatusResponse.ResponseMessage + "|" + swiftPrepaidGetStatusResponse.SwiftErrorReason, Severity.VERBOSE);
                }
            }
            catch (TimeoutException ex)
            {
                // Timeouts get their own TIMEOUT status. Every other exception falls to the
                // general catch below as SUBSYTEM_EXCEPTION.
                UpdateProviderEvent(Mode.FAILED);
                serviceCallStatus = PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);
            }
            catch (Exception ex)
            {
                UpdateProviderEvent(Mode.FAILED);
                serviceCallStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);
            }
            finally
            {
                // Runs on every path, including after an exception, so the client is always closed
                // or aborted.
                CloseSwiftPrepaidService(swiftPrepaidService);
               swiftPrepaidService = null;
                
            }

            return swiftPrepaidGetStatusResponse;
        }
        /// <summary>
        /// Maps the GetStatus reply field by field into a GetPromocodeResponse, so the caller's
        /// Status and ResponseCode checks apply unchanged.
        /// </summary>
        private GetPromocodeResponse ProcessGetStatusForDuplicatePaymentID(GetStatusResponse swiftPrepaidGetStatusResponse)
        {
            GetPromocodeResponse swiftPrepaidResponse = new GetPromocodeResponse();

            swiftPrepaidResponse.Amount = swiftPrepaidGetStatusResponse.Amount;
            swiftPrepaidResponse.ExpirationDate = swiftPrepaidGetStatusResponse.ExpirationDate;
            swiftPrepaidResponse.ExpirationDateSpecified = swiftPrepaidGetStatusResponse.ExpirationDateSpecified;
            swiftPrepaidResponse.Promocode = swiftPrepaidGetStatusResponse.Promocode;
            swiftPrepaidResponse.RedemptionLink = swiftPrepaidGetStatusResponse.RedemptionLink;
            swiftPrepaidResponse.RedemptionSite = swiftPrepaidGetStatusResponse.RedemptionSite;
            swiftPrepaidResponse.ResponseCode = swiftPrepaidGetStatusResponse.ResponseCode;
            swiftPrepaidResponse.ResponseMessage = swiftPrepaidGetStatusResponse.ResponseMessage;
            swiftPrepaidResponse.Status = swiftPrepaidGetStatusResponse.Status; 
            swiftPrepaidResponse.SwiftErrorReason = swiftPrepaidGetStatusResponse.SwiftErrorReason;
            swiftPrepaidResponse.TransactionId = swiftPrepaidGetStatusResponse.TransactionId;

            return swiftPrepaidResponse;
        }

        /// <summary>
        /// Recovery path for "Duplicate Payment ID": build the status request, call GetStatus, then
        /// convert the response. The status produced by GetStatus is handed back to the caller. When
        /// the lookup fails, the result is null.
        /// </summary>
        private GetPromocodeResponse GetStatusForDuplicatePaymentID(GetPromocodeRequest swiftPrepaidRequest, out ServiceStatus serviceCallStatus)
        {
            GetPromocodeResponse swiftPrepaidResponse = null;
            GetStatusResponse swiftPrepaidGetStatusResponse = null;
            GetStatusRequest swiftPrepaidGetStatusRequest = null;

            // The request is derived from the original promocode request, so it uses the same
            // transformed PaymentReferenceId.
            swiftPrepaidGetStatusRequest = BuildGetStatusForDuplicatePaymentID(swiftPrepaidRequest);
            swiftPrepaidGetStatusResponse = InvokeGetStatusForDuplicatePaymentID(swiftPrepaidGetStatusRequest, out serviceCallStatus);
            // A null reply means the lookup threw. In that case serviceCallStatus already holds
            // TIMEOUT or SUBSYTEM_EXCEPTION.
            if (swiftPrepaidGetStatusResponse != null)
                swiftPrepaidResponse = ProcessGetStatusForDuplicatePaymentID(swiftPrepaidGetStatusResponse);

            return swiftPrepaidResponse;
        }

        /// <summary>
        /// Invokes swift prepaid service
        /// </summary>
        private GetPromocodeResponse InvokeSwiftPrepaidForSubmitOrders(GetPromocodeRequest swiftPrepaidRequest, out ServiceStatus serviceCallStatus)
        {
            // Each call creates and closes its own client, so no connection is reused between
            // orders.
            PCService_DefClient swiftPrepaidService = new PCService_DefClient();
            GetPromocodeResponse swiftPrepaidResponse = null;

            serviceCallStatus = new ServiceStatus();

            try
            {

                // Registers a PENDING child event under service code "SwiftPrepaid.GetPromoCode".
                InitializeProviderEvent(marsEvent, "GetPromoCode");

                // Password is cleared only while the request is logged, then restored before the
                // call, so the provider still receives it.
                string password = swiftPrepaidRequest.Password;
                swiftPrepaidRequest.Password = null;
                EventServiceHelper.MakeLogEntry("Sending SubmitOrdersRequest to SwiftPrepaid", providerEvent, AppDomain.CurrentDomain.FriendlyName, swiftPrepaidRequest, Severity.INFO);
                swiftPrepaidRequest.Password = password;

                // The start time is reset after logging so that the event measures only the remote
                // call.
                providerEvent.StartDateTime = DateTime.Now;

                swiftPrepaidResponse = swiftPrepaidService.GetPromocode(swiftPrepaidRequest);

                EventServiceHelper.MakeLogEntry("Received SubmitOrders Response from SwiftPrepaid", providerEvent, AppDomain.CurrentDomain.FriendlyName, MaskSensitiveInfo(SerializeObject(swiftPrepaidResponse)), Severity.INFO);

                // Completed means a reply arrived. The reply itself may still be invalid.
                UpdateProviderEvent(Mode.COMPLETED);
                // Recovery is tried only when Status is Invalid and the message equals "Duplicate
                // Payment ID", both compared case-insensitively. Any other invalid reply goes
                // straight to code mapping below.
                if (swiftPrepaidResponse.Status.ToUpper() == "Invalid".ToUpper() && swiftPrepaidResponse.ResponseMessage.ToUpper() == "Duplicate Payment ID".ToUpper())
                {
                    // Replaces both the reply and the status with the GetStatus result. The
                    // recovery opens a second client and overwrites providerEvent, while the outer
                    // client stays open until the finally block below.
                    swiftPrepaidResponse = GetStatusForDuplicatePaymentID(swiftPrepaidRequest, out serviceCallStatus);
                    // A failed lookup has already set its TIMEOUT or SUBSYTEM_EXCEPTION status.
                    if (swiftPrepaidResponse == null)
                        return swiftPrepaidResponse;
                }

                // For a recovered reply this checks the GetStatus Status field, so a valid lookup
                // ends as SUCCESS just like a first-time issue.
                if (swiftPrepaidResponse.Status.ToUpper() == "Valid".ToUpper())
                {
                    serviceCallStatus = PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                }
                else
                {

                    // Maps the provider's ResponseCode to a platform status and appends the
                    // provider's message to its detail.
                    serviceCallStatus = GetMarsStatusFromSwiftPrepaidResponse(swiftPrepaidResponse.ResponseCode, swiftPrepaidResponse.ResponseMessage, swiftPrepaidResponse.SwiftErrorReason);

                    // The reason is appended with "|" only when present. For example, message
                    // "Bad" and reason "R" are logged as "Bad|R".
                    EventServiceHelper.MakeLogEntry("Error received from SwiftPrepaid", providerEvent, AppDomain.CurrentDomain.FriendlyName, string.IsNullOrEmpty(swiftPrepaidResponse.SwiftErrorReason) == false ? swiftPrepaidResponse.ResponseMessage + "|" + swiftPrepaidResponse.SwiftErrorReason : swiftPrepaidResponse.ResponseMessage, Severity.VERBOSE);
                }
            }
            catch (TimeoutException ex)
            {
                // A timeout marks the provider event FAILED and returns TIMEOUT with a null or
                // partial response.
                UpdateProviderEvent(Mode.FAILED);
                serviceCallStatus = PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);
            }
            catch (Exception ex)
            {
                // Any other exception, including one raised while logging or creating events,
                // becomes SUBSYTEM_EXCEPTION.
                UpdateProviderEvent(Mode.FAILED);
                serviceCallStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.VERBOSE);
            }
            finally
            {
                // Also runs after the early return in the duplicate-payment branch, so the outer
                // client is closed in that case too.
                CloseSwiftPrepaidService(swiftPrepaidService);
                swiftPrepaidService = null;
            }

            return swiftPrepaidResponse;
        }

        /// <summary>
        /// Closes the provider client, or aborts it when it cannot close cleanly.
        /// </summary>
        private static void CloseSwiftPrepaidService(PCService_DefClient swiftPrepaidService)
        {
            try
            {
                // Close can throw when the channel is faulted. The catch then aborts the client
                // instead, so no exception leaves this method from Close.
                swiftPrepaidService.Close();
            }
            catch
            {
                swiftPrepaidService.Abort();
            }
        }

        /// <summary>
        /// Maps the provider's two-letter ResponseCode to a platform status with substitution
        /// parameters. Any code not listed, including null, falls to UNKNOWN_ERROR. The provider
        /// message, joined to the error reason with "|" when one exists, is always appended to
        /// DetailedMessage.
        /// </summary>
        private ServiceStatus GetMarsStatusFromSwiftPrepaidResponse(string strCode, string strMessage, string strSwiftErrorReason)
        {
            ServiceStatus serviceStatus = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            try
            {
                // Matching is exact and case-sensitive, so a lowercase code reaches the default
                // branch.
                switch (strCode)
                {
                    case "AN":
                        // This code names several address fields in one RequiredFieldName value.
                        parameters.Add("RequiredFieldName", "Street address|City|State|Country");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, parameters, true);
                        break;
                    case "CC":
                        parameters.Add("InvalidFieldName", "CountryCode");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "CM":
                        parameters.Add("InvalidFieldName", "CarrierMessage1");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "DI":
                        parameters.Add("InvalidFieldName", "ObvifenTransactionId");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "DP":
                        parameters.Add("InvalidFieldName", "DuplicateCall");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "EA":
                        parameters.Add("InvalidFieldName", "EmailAddress");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "EP":
                        parameters.Add("InvalidFieldName", "ExpiredProgram");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "ER":
                        parameters.Add("MissingFieldName", "EmailAddress");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, parameters, true);
                        break;
                    case "ET":
                        parameters.Add("InvalidFieldName", "EmailTemplateDisabled");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "HA":
                        parameters.Add("InvalidFieldName", "AmountExceedsMaximum");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "IA":
                        parameters.Add("InvalidFieldName", "InvalidAmount");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "IC":
                        parameters.Add("InvalidFieldName", "InvalidClientID");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "IF":
                        parameters.Add("InvalidFieldName", "InsufficientFunds");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "II":
                        parameters.Add("InvalidFieldName", "InvalidProductID");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "IL":
                        parameters.Add("InvalidFieldName", "InvalidLocationID");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "IN":
                        parameters.Add("InvalidFieldName", "EndClientIDInvalid");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "IP":
                        parameters.Add("InvalidFieldName", "InvalidPromoCodeProgramID");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "IR":
                        parameters.Add("MissingFieldName", "EndClientIDMissing");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, parameters, true);
                        break;
                    case "LA":
                        parameters.Add("InvalidFieldName", "AmountBelowMinimum");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "LI":
                        parameters.Add("InvalidFieldName", "InvalidLanguage");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "LS":
                        parameters.Add("InvalidFieldName", "LanguageNotSupported");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "MP":
                        parameters.Add("MissingFieldName", "MissingPaymentID");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, parameters, true);
                        break;
                    case "NN":
                        parameters.Add("MissingFieldName", "FirstAndLastNamesRequired");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, parameters, true);
                        break;
                    case "PE":
                        parameters.Add("InvalidFieldName", "PhoneNotAllowed");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "PI":
                        parameters.Add("InvalidFieldName", "PaymentIDInvalid");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "RA":
                        parameters.Add("InvalidFieldName", "ParticipantIDNotAllowed");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "RI":
                        parameters.Add("MissingFieldName", "ParticipantIDRequired");
                        serviceStatus = PopulateStatus(ErrorFields.MISSING_REQUIRED_FIELD, parameters, true);
                        break;
                    case "RV":
                        parameters.Add("InvalidFieldName", "ParticipantIDInvalid");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    // SE, UA and UP map to their own platform categories rather than to
                    // INVALID_DATA_TYPE or MISSING_REQUIRED_FIELD.
                    case "SE":
                        parameters.Add("SystemError", "SystemError");
                        serviceStatus = PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, parameters, true);
                        break;
                    case "TI":
                        parameters.Add("InvalidFieldName", "InvalidDistributionTemplate");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "TQ":
                        parameters.Add("InvalidFieldName", "InvalidIDRequired");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "UA":
                        parameters.Add("AuthenticationError", "UserAuthenticationError");
                        serviceStatus = PopulateStatus(ErrorFields.AUTHENTICATION_FAILURE, parameters, true);
                        break;
                    case "UE":
                        parameters.Add("InvalidFieldName", "UserNameNotAllowed");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "UN":
                        parameters.Add("InvalidFieldName", "UserNameError");
                        serviceStatus = PopulateStatus(ErrorFields.INVALID_DATA_TYPE, parameters, true);
                        break;
                    case "UP":
                        parameters.Add("AccessDenied", "UserPermissionError");
                        serviceStatus = PopulateStatus(ErrorFields.ACCESS_DENIED, parameters, true);
                        break;
                    default:
                        // Built without detail text, so after the append below DetailedMessage
                        // holds only the provider's message.
                        serviceStatus = PopulateStatus(ErrorFields.UNKNOWN_ERROR, null, false);
                        break;
                }

                // A second entry after the template detail, so a mapped status carries two
                // messages. For example, code "CC" with message "Bad" and reason "R" adds "Bad|R".
                serviceStatus.DetailedMessage.Add(string.IsNullOrEmpty(strSwiftErrorReason) == false ? strMessage + "|" + strSwiftErrorReason : strMessage);
            }
            catch
            {
                throw;
            }

            return serviceStatus;
        }

        /// <summary>
        /// Returns the leading number of a pipe-separated ErrorFields string, so
        /// "1200|detail|message" gives 1200. A null, blank or non-numeric first part gives 0.
        /// Callers compare the result with ServiceStatus.StatusCode, which PopulateStatus fills
        /// from the same leading number.
        /// </summary>
        private long GetStatusCodeFromErrorMessage(string errorMessage)
        {
            char[] charSeparators = new char[] { '|' };

            long statusCode = 0;

            try
            {
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    string[] parameters = errorMessage.Split(charSeparators);

                    if (parameters.Length > 0)
                        long.TryParse(parameters[0], out statusCode);
                }
            }
            catch
            {
                throw;
            }

            return statusCode;
        }

        /// <summary>
        /// Builds a ServiceStatus from a string of the form code|detail|message. The string needs
        /// at least three parts, because the third part is always indexed and the second is indexed
        /// whenever detail is requested.
        /// </summary>
        private ServiceStatus PopulateStatus(string errorMessage, Dictionary<string, string> parameters, bool populateDetailedMessage)
        {
            int statusCode = 0;
            string detailedMessage;

            ServiceStatus serviceStatus = null;

            try
            {
                serviceStatus = new ServiceStatus();
                serviceStatus.DetailedMessage = new Collection<string>();

                char[] splitter = { '|' };

                #region Split error string

                string[] parameterList = errorMessage.Split(splitter);

                #endregion Split error string

                if (parameterList.Length > 0)
                {
                    #region Set internal status code

                    // A non-numeric code part gives StatusCode 0.
                    serviceStatus.StatusCode = int.TryParse(parameterList[0], out statusCode) ? statusCode : 0;

                    #endregion Set internal status code

                    #region Determine detailed message

                    if (populateDetailedMessage)
                    {
                        // Each key is replaced by its value in the detail text. Braces are
                        // stripped only inside the loop, so "Field {InvalidFieldName}" with
                        // InvalidFieldName=CountryCode becomes "Field CountryCode", while with
                        // null or an empty dictionary the braces stay.
                        detailedMessage = parameterList[1];

                        if (parameters != null)
                        {
                            foreach (KeyValuePair<string, string> kvPair in parameters)
                            {
                                detailedMessage = detailedMessage.Replace(kvPair.Key, kvPair.Value);
                                detailedMessage = detailedMessage.Replace("{", "");
                                detailedMessage = detailedMessage.Replace("}", "");
                            }
                        }

                        serviceStatus.DetailedMessage.Add(detailedMessage);
                    }

                    #endregion Determine detailed message

                    #region Set external status message

                    // The third part becomes the external status message whether or not detail was
                    // requested.
                    serviceStatus.StatusMessage = parameterList[2];

                    #endregion Set external status message
                }
            }
            catch
            {
                throw;
            }

            return serviceStatus;
        }

        /// <summary>
        /// Blanks configured XML elements in a serialized provider reply before it is logged.
        /// Non-XML input is returned unchanged. A blank input, a missing or blank SensitiveInfo
        /// setting, or any exception during masking gives an empty string.
        /// </summary>
        private string MaskSensitiveInfo(string message)
        {
            string sensitiveInfo = string.Empty;
            string[] sensitiveInfoElements = null;
            string[] sensitiveInfoElement = null;
            string nameSpace = string.Empty;
            string xPath = string.Empty;
            string depth = string.Empty;
            XElement root;
            XmlNameTable nametable;
            XmlNamespaceManager xnm;
            string retMessage = string.Empty;
            string actionToPerform=string.Empty;
            int unitDepth = 0;
            try
            {
                if (!string.IsNullOrWhiteSpace(message))
                {
                     try
                    {
                        // Parsing first separates non-XML input, which is then logged as is, from
                        // XML that can be masked.
                        root = XElement.Parse(message);
                    }
                    catch
                    {
                        return message;
                    }

                    // The reader serves only as the source of a name table for the namespace
                    // manager.
                    XmlReader xmlReader = XmlReader.Create(new StringReader(message));
                    if(ConfigurationManager.AppSettings["SensitiveInfo"] != null)
                         sensitiveInfo = ConfigurationManager.AppSettings["SensitiveInfo"];

                    if (string.IsNullOrWhiteSpace(sensitiveInfo) == false && xmlReader != null)
                    {
                        nametable = xmlReader.NameTable;
                        xnm = new XmlNamespaceManager(nametable);
                        // Each ';'-separated entry has the form namespace|path|depth|action.
                        sensitiveInfoElements = sensitiveInfo.Split(';');
                        if (sensitiveInfoElements != null && sensitiveInfoElements.Length > 0)
                        {

                            foreach (string elem in sensitiveInfoElements)
                            {
                                sensitiveInfoElement = elem.Split('|');
                                // Entries with fewer than four parts are skipped silently.
                                if (sensitiveInfoElement != null && sensitiveInfoElement.Length > 3)
                                {
                                    nameSpace = sensitiveInfoElement[0];
                                    xPath = sensitiveInfoElement[1];
                                    depth = sensitiveInfoElement[2];
                                    actionToPerform = sensitiveInfoElement[3];
                                    // An entry with a non-numeric depth is skipped.
                                    if (Int32.TryParse(depth, out unitDepth))
                                    {
                                        // Every path step is bound to prefix a for the entry's
                                        // namespace, so path "Customer/Phone" becomes the query
                                        // "//a:Customer/a:Phone". Later entries rebind a to their
                                        // own namespace.
                                        xnm.AddNamespace("a", nameSpace);
                                        xPath = xPath.Replace("/", "/a:");

                                        var xelements = root.XPathSelectElements("//a:" + xPath, xnm);
                                        if (xelements != null)
                                        {
                                            // Depth counts the element plus all its ancestors, so
                                            // the root is depth 1 and its children depth 2. Only
                                            // matches at exactly the configured depth are changed.
                                            var result = xelements.Where(xe => xe.AncestorsAndSelf().Count().Equals(unitDepth));

                                            foreach (var item in result)
                                            {
                                                if (item != null)
                                                {
                                                    // Only the CLEAR action does anything. Other action
                                                    // names select elements but leave them untouched.
                                                    if (actionToPerform == "CLEAR")
                                                    {
                                                        Clear(item);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }

                        // The masked tree is written back as text. Only this assignment gives the
                        // method a non-empty result for XML input.
                        retMessage = root.ToString();
                    }
                }
            }
            catch
            {
            }

  
            return retMessage;
        }

        /// <summary>
        /// Setting Value removes all child nodes and leaves empty text, so nested elements under a
        /// cleared node disappear as well.
        /// </summary>
        private void Clear(XElement node)
        {
            if (node != null)
                node.Value = string.Empty;
        }
        
                /// <summary>
                /// Serializes an object to XML text without namespace declarations and without the
                /// XML declaration. A null object gives an empty string.
                /// </summary>
                private static string SerializeObject(Object objToSerialize)
        {
            XmlSerializer objSerializer = null;
            StringWriter objStringWriter = null;
            XmlSerializerNamespaces objNameSpace = null;
            string xmlString = string.Empty;

            try
            {
                if (objToSerialize != null)
                {
                    //Initialize the serializer class
                    objSerializer = new XmlSerializer(objToSerialize.GetType());

                    //Initialize the namespace class
                    objNameSpace = new XmlSerializerNamespaces();
                    // Registering the empty prefix with an empty namespace stops XmlSerializer
                    // from writing its default xsi and xsd declarations.
                    objNameSpace.Add("", "");

                    //Initialize the stringwriter class
                    objStringWriter = new StringWriter { NewLine = "\r\n" };

                    //Serialize the objct, passing the stringwriter and namespace
                    objSerializer.Serialize(objStringWriter, objToSerialize, objNameSpace);

                    //Retrieve the XML
                    xmlString = objStringWriter.ToString();
                    // Drops the first 41 characters. With a StringWriter the serializer writes the
                    // utf-16 XML declaration, 39 characters, followed by the CRLF set above, so
                    // the result starts at the root element.
                    xmlString = xmlString.Substring(41);
                }
            }
            catch
            {
                throw;
            }

            return xmlString;

        }

        #endregion

        #region Create Service Log Entries

        /// <summary>
        /// Initializes the event.
        /// </summary>
        /// <param name="serviceCode">The service code.</param>
        /// <param name="clientName">Name of the client.</param>
        /// <param name="parentEvent">The parent event.</param>
        private IEvent InitializeEvent(string serviceCode, string clientName, IEvent parentEvent)
        {
            // Child events share the parent's TransactionID but get a new EventID, so they can be
            // grouped with the platform call in logs.
            IEvent childEvent = null;

            try
            {
                childEvent = new MMSEvent();
                // The as cast leaves ParentEvent null when the parent is not an MMSEvent, while
                // the TransactionID below is still copied.
                childEvent.ParentEvent = parentEvent as MMSEvent;
                childEvent.EventID = Guid.NewGuid();
                childEvent.TransactionID = parentEvent.TransactionID;
                childEvent.ServiceID = EventServiceHelper.GetServiceIdFromServiceCode(serviceCode);
                childEvent.ClientName = clientName;
                childEvent.StartDateTime = DateTime.Now;
                childEvent.Mode = Mode.PENDING;
            }
            catch
            {

                throw;
            }

            return childEvent;
        }

        /// <summary>
        /// Initializes the provider event.
        /// </summary>
        /// <param name="parentEvent">The parent event.</param>
        /// <param name="operationName">Name of the operation.</param>
        private void InitializeProviderEvent(IEvent parentEvent, string operationName)
        {
            try
            {
                string serviceCode = "SwiftPrepaid";
                // Builds service code "SwiftPrepaid.GetPromoCode" or "SwiftPrepaid.GetStatus". The
                // client name always comes from marsEvent, whichever parent is passed.
                providerEvent = InitializeEvent(serviceCode + "." + operationName, marsEvent.ClientName, parentEvent);
                MMSEvent mmsEvent = providerEvent as MMSEvent;
                // Records the event in PENDING mode before the remote call starts.
                EventServiceHelper.CreateEvent(mmsEvent);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Updates the provider event.
        /// </summary>
        /// <param name="mode">The mode.</param>
        private void UpdateProviderEvent(Mode mode)
        {
            try
            {
                // CreateEvent is called again with the same EventID to record the end time and
                // final mode.
                providerEvent.EndDateTime = DateTime.Now;
                providerEvent.Mode = mode;
                MMSEvent mmsEvent = providerEvent as MMSEvent;
                EventServiceHelper.CreateEvent(mmsEvent);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Only tracks whether Dispose ran. The class holds nothing that Dispose releases.
        /// </summary>
        bool disposed = false;

        #region Dispose Code

        /// <summary>
        /// Finalizer path. It calls Dispose with false, which only sets the flag.
        /// </summary>
        ~SwiftPrepaidOrderService()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppresses the finalizer, since disposal has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Neither branch releases anything. The method only marks the instance disposed, and
        /// repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            // Process only if mananged and unmanaged resources have
            // not been disposed of.
            if (!this.disposed)
            {
                if (disposeManagedResources)
                {
                }

                this.disposed = true;
            }
        }
        #endregion Dispose Code
    }
}
