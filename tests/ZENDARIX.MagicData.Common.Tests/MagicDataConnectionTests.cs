/*
 * Checks MagicDataConnection's lookups against the test server started by MagicDataFixture. In its
 * data, Order has one property of its own, a son class that adds CN_S_SALE_MAN, a linked Customer
 * class, an asynchronous DLL Update rule and a WebAPI Delete rule. Each test parses the returned
 * JSON and compares names and rule fields.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using ZENDARIX.MagicData.Model;

namespace ZENDARIX.MagicData.Common.Tests
{
    [Collection("MagicData")]
    public class MagicDataConnectionTests
    {
        private readonly MagicDataConnection connection = MagicDataConnection.Instance;

        [Fact]
        public void GetClassPropertyReturnsTheClassPropertiesAndThoseOfItsSonClasses()
        {
            // With incSonClassProperty false only Order's own property is listed; by default the
            // son classes' properties follow, so CN_S_SALE_MAN comes after CN_S_ORDER_NO.
            var own = JArray.Parse(connection.GetClassProperty("Order", "admin", incSonClassProperty: false));
            var withSons = JArray.Parse(connection.GetClassProperty("Order", "admin"));

            Assert.Equal(new[] { "CN_S_ORDER_NO" }, own.Select(p => (string)p["Name"]));
            Assert.Equal(new[] { "CN_S_ORDER_NO", "CN_S_SALE_MAN" }, withSons.Select(p => (string)p["Name"]));
        }

        [Fact]
        public void GetLinkClassInfoReturnsTheLinkedClassesWithOrWithoutTheirProperties()
        {
            var names = JArray.Parse(connection.GetLinkClassInfo("Order", "admin"));
            // Without Class_IncProperty each linked class has only its Name; with it, Properties
            // lists the linked class's own properties.
            var withProperties = JArray.Parse(connection.GetLinkClassInfo("Order", "admin", Constants.Class_IncProperty));

            Assert.Equal("Customer", (string)names.Single()["Name"]);
            Assert.Null(names[0]["Properties"]);
            Assert.Equal("CN_S_CUSTOMER_NAME", (string)withProperties.Single()["Properties"].Single()["Name"]);
        }

        [Fact]
        public void EventListsReturnTheRulesOfTheClassForTheActionOrMethod()
        {
            var update = connection.GetClassEventListForAction("Order", EnentActionType.Update, null).Single();
            var delete = connection.GetClassEventList("Order", "", EnentEnumType.Delete.ToString()).Single();

            // The Update rule's fields come back as stored, and a rule with no URL has
            // CN_S_WEBAPI_URL null.
            Assert.Equal(new object[] { 2, "异步DLL", "Orders.OrderHandler", "OnUpdate", null },
                new object[] { update.CN_I_EXEC_SORT, update.CN_S_HANDLE_TYPE, update.CN_S_NAMESPACE, update.CN_S_METHOD_NAME, update.CN_S_WEBAPI_URL });
            Assert.Equal("http://127.0.0.1:5092/", delete.CN_S_WEBAPI_URL);
            // Order has no Create rule in this data, and an unknown class gives an empty list
            // rather than an error.
            Assert.Empty(connection.GetClassEventListForAction("Order", EnentActionType.Create, ""));
            Assert.Empty(connection.GetClassEventList("Unknown", "", EnentEnumType.Delete.ToString()));
        }

        [Fact]
        public void GetWebRequestPostsTheQueryAndReturnsTheAnswer()
        {
            // GetWebRequest takes a full URL with its query string and returns the body as text,
            // here a JSON array.
            var answer = connection.GetWebRequest(connection.WebApiUrl + "GetClassProperty?className=Customer&incSonClassProperty=False");

            Assert.Equal("CN_S_CUSTOMER_NAME", (string)JArray.Parse(answer).Single()["Name"]);
        }

        [Fact]
        public void InitializeWithAnEmptyUrlKeepsTheUrlSetBefore()
        {
            // An empty URL is ignored, which keeps the fixture's URL in place for the other tests
            // in the collection.
            connection.Initialize("");

            Assert.Equal(MagicDataFixture.WebApiUrl, connection.WebApiUrl);
        }
    }
}
