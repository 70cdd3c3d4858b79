/*
 * Tests the order submission path end to end against a provider server that each test starts in
 * its own process. xUnit builds a new instance of this class for every test, so the constructor
 * and Dispose bracket each test with Start and Stop. The tests cover four cases: a successful
 * order and what gets logged, a repeated order, an amount the provider refuses, and an unreachable
 * provider. The Orders helpers build the order, submit it, and read the custom fields and status
 * codes.
 */
using System;
using System.IO;
using System.Linq;
using MarsFramework.Exceptions;
using Obvifen.MMS.Entities.Order;
using SwiftPrepaidProvider;
using Xunit;
using static SwiftPrepaid.Tests.Orders;

namespace SwiftPrepaid.Tests
{
    /// <summary>SubmitOrders against the provider stand-in, started in this process for each test.</summary>
    public class SubmitOrdersTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own server because each test gets its own instance of this class.
        /// </summary>
        readonly ProviderServer provider = new ProviderServer();

        public SubmitOrdersTests()
        {
            provider.Start();
        }

        public void Dispose()
        {
            provider.Stop();
        }

        static string NewTransactionId()
        {
            // The "N" format has no hyphens, so the only hyphen is the one after "T", and the log
            // check expects it as "x".
            return "T-" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void NewOrderIssuesAPromoCodeAndLogsWithoutSecrets()
        {
            string transactionId = NewTransactionId();
            // The original writer is kept so the finally block restores it even if Submit throws,
            // which keeps later output out of this StringWriter.
            TextWriter standardError = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            SubmitOrdersSearchResult result;
            try
            {
                result = Submit(Order(transactionId, "25.00", "62701-1234"));
            }
            finally
            {
                Console.SetError(standardError);
            }

            Assert.Equal(Code(ErrorFields.SUCCESS), result.status.StatusCode);
            Assert.Equal(transactionId, Custom(result, "ObvifenTransactionId"));
            Assert.False(string.IsNullOrEmpty(Custom(result, "VendorTransactionId")));
            string promocode = Custom(result, "PrimaryId");
            Assert.False(string.IsNullOrEmpty(promocode));
            Assert.Equal("25.00", Custom(result, "Amount"));
            Assert.Equal(DateTime.Today.AddYears(1).ToString("MM/dd/yyyy"), Custom(result, "ExpirationDate"));
            Assert.EndsWith("redeem::http://localhost:8732/PCService/redeem?code=" + promocode, Custom(result, "AccessUrl"));

            string text = log.ToString();
            Assert.Contains("<PaymentReferenceId xmlns=\"http://tempuri.org/\">" + transactionId.Replace("-", "x") + "</PaymentReferenceId>", text);
            Assert.DoesNotContain("<Password", text);
            Assert.DoesNotContain("test-secret", text);
            // The order carries "62701-1234", but the logged request holds only the first five
            // digits.
            Assert.Contains("<PostalCode>62701</PostalCode>", text);
            Assert.Contains("<GetPromocodeResponse>", text);
            // The logged response has an empty Promocode element while PrimaryId is not empty, so
            // the issued code does not reach the log.
            Assert.Contains("<Promocode xmlns=\"http://tempuri.org/\"></Promocode>", text);
        }

        [Fact]
        public void SameOrderAgainRecoversTheIssuedCode()
        {
            // The same options object is submitted twice, so both calls carry one transaction id.
            SubmitOrdersSearchOptions order = Order(NewTransactionId(), "25.00", "62701");
            string promocode = Custom(Submit(order), "PrimaryId");

            SubmitOrdersSearchResult again = Submit(order);

            Assert.Equal(Code(ErrorFields.SUCCESS), again.status.StatusCode);
            Assert.Equal(promocode, Custom(again, "PrimaryId"));
        }

        [Fact]
        public void RefusedAmountAnswersInvalidDataTypeWithTheProvidersMessage()
        {
            SubmitOrdersSearchResult result = Submit(Order(NewTransactionId(), "-5", "62701"));

            Assert.Equal(Code(ErrorFields.INVALID_DATA_TYPE), result.status.StatusCode);
            // The provider's own message is the last detail line, and a refused order returns no
            // order entry responses.
            Assert.Equal("Invalid Amount", result.status.DetailedMessage.Last());
            Assert.Null(result.orderEntryResponses);
        }

        [Fact]
        public void ProviderStoppedAnswersSubsystemException()
        {
            // Stopping the server before the submit leaves nothing listening, and Dispose still
            // calls Stop afterward.
            provider.Stop();

            Assert.Equal(Code(ErrorFields.SUBSYTEM_EXCEPTION), Submit(Order(NewTransactionId(), "25.00", "62701")).status.StatusCode);
        }
    }
}
