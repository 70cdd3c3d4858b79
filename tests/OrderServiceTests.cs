/*
 * Tests that call the order adapter directly through IOrderImpl, using requests built by the
 * Orders helpers. Each test compares only the StatusCode of the returned status with the number
 * parsed from an ErrorFields template. They cover the seven operations other than SubmitOrders, a
 * null or item-less submit, and a three-digit postal code.
 */
using System;
using System.Collections.ObjectModel;
using MarsFramework.Exceptions;
using MarsFramework.Interfaces;
using Obvifen.MMS.Entities.Common;
using Obvifen.MMS.Entities.Order;
using Xunit;
using static SwiftPrepaid.Tests.Orders;

namespace SwiftPrepaid.Tests
{
    /// <summary>What the adapter answers without reaching the provider.</summary>
    public class OrderServiceTests
    {
        [Fact]
        public void OperationsOtherThanSubmitOrdersAnswerNotImplemented()
        {
            // One service instance serves all seven calls. Each lambda defers its call and passes
            // an empty options object of the type that matches its operation.
            IOrderImpl orderService = new SwiftPrepaidOrderService();
            Func<ServiceStatus>[] operations =
            {
                () => orderService.GetOrderStatus(Data(new OrderStatusSearchOptions())).status,
                () => orderService.GetOrderStatusExtended(Data(new OrderStatusExtendedSearchOptions())).status,
                () => orderService.UpdateOrders(Data(new UpdateOrdersSearchOptions())).status,
                () => orderService.UpdatePendingFraudOrder(Data(new UpdatePendingFraudOrderSearchOptions())).status,
                () => orderService.CancelOrders(Data(new CancelOrdersSearchOptions())).status,
                () => orderService.NotifyOrderFulfillment(Data(new NotifyOrderFulfillmentSearchOptions())).status,
                () => orderService.GetOrderLinePricing(Data(new OrderLinePricingSearchOptions())).status,
            };
            // Only StatusCode is compared, so for NOT_IMPLEMENTED each call must give 1100. The
            // detail and message texts are not checked.
            foreach (Func<ServiceStatus> operation in operations)
                Assert.Equal(Code(ErrorFields.NOT_IMPLEMENTED), operation().StatusCode);
        }

        [Fact]
        public void SubmitOrdersRejectsAMissingRequestOrOrder()
        {
            // Submit(null) wraps a null MethodData, and the test expects 1300.
            Assert.Equal(Code(ErrorFields.INVALID_REQUEST), Submit(null).status.StatusCode);

            // Every other field of the order stays filled, so emptying the item collection is the
            // only gap. The test expects 1310 and a null, not empty, orderEntryResponses.
            SubmitOrdersSearchOptions noItems = Order("12-34", "10", "62701");
            noItems.orderEntryRequests[0].inventoryOrderItems = new Collection<InventoryOrderItem>();
            SubmitOrdersSearchResult result = Submit(noItems);
            Assert.Equal(Code(ErrorFields.ORDER_REQUIRED), result.status.StatusCode);
            Assert.Null(result.orderEntryResponses);
        }

        [Fact]
        public void ShortUsPostalCodeAnswersProcessFailure()
        {
            // This is the same order with postal code "627" instead of "62701", and country "USA";
            // the test expects 1200.
            Assert.Equal(Code(ErrorFields.PROCESS_FAILURE), Submit(Order("12-34", "10", "627")).status.StatusCode);
        }
    }
}
