/*
 * Runs EventProcess on classes whose rules use each handler kind, and checks that each kind
 * reaches its handler and that the handler's answer decides the result. SyncHandler and
 * TransactionHandler are the DLL targets and report what they got through static fields. A local
 * HttpListener on port 5092 acts as the WebAPI endpoint. The RefuseFirst and RefuseBeforeWebApi
 * classes show that a failing rule makes the whole call false.
 */
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;
using ZENDARIX.MagicData.Model;

namespace ZENDARIX.MagicData.Common.Tests
{
    /// <summary>
    /// A caller's 同步DLL handlers: Handle succeeds unless the redisKey is "fail", Refuse always fails.
    /// </summary>
    public class SyncHandler
    {
        /// <summary>
        /// Static because the test holds no instance of the handler; it keeps the key and handle
        /// type from the last Handle call.
        /// </summary>
        public static object[] Received;

        public bool Handle(string redisKey, EventModelHander rule)
        {
            Received = new object[] { redisKey, rule.CN_S_HANDLE_TYPE };
            // This is the rule's outcome: the key "fail" gives false, and EventProcess then gives
            // false.
            return redisKey != "fail";
        }

        public bool Refuse(string redisKey, EventModelHander rule)
        {
            return false;
        }
    }

    /// <summary>
    /// A caller's 同步事务DLL handlers: Handle succeeds unless the redisKey is "fail", Refuse always fails.
    /// </summary>
    public class TransactionHandler
    {
        /// <summary>
        /// Keeps the last transaction passed in, so the test can check it is the one given to
        /// EventProcess.
        /// </summary>
        public static DbTransaction Received;

        public MsgEntity Handle(string redisKey, EventModelHander rule, DbTransaction transaction)
        {
            Received = transaction;
            return new MsgEntity { Success = redisKey != "fail" };
        }

        public MsgEntity Refuse(string redisKey, EventModelHander rule, DbTransaction transaction)
        {
            return new MsgEntity { Success = false };
        }
    }

    [Collection("MagicData")]
    public class EventProcessTests
    {
        private readonly MagicDataConnection connection = MagicDataConnection.Instance;

        [Fact]
        public void SyncDllRuleCallsTheHandlerAndItsResultDecides()
        {
            Assert.True(connection.EventProcess(EnentEnumType.Create, "SyncDll", "", "order-1"));
            // The handler got the redis key and the rule whose CN_S_HANDLE_TYPE is 同步DLL.
            Assert.Equal(new object[] { "order-1", "同步DLL" }, SyncHandler.Received);
            Assert.False(connection.EventProcess(EnentEnumType.Create, "SyncDll", "", "fail"));
            Assert.False(connection.EventProcess(EnentEnumType.Create, "RefuseFirst", "", "order-1"));
        }

        [Fact]
        public void SyncTransactionDllRuleHandsOnTheTransactionAndItsSuccessDecides()
        {
            var transaction = new TestTransaction();

            // The transaction passed to EventProcess reaches the handler as its third argument,
            // checked by reference below.
            Assert.True(connection.EventProcess(EnentEnumType.Create, "TransDll", "", "order-1", transaction));
            Assert.Same(transaction, TransactionHandler.Received);
            Assert.False(connection.EventProcess(EnentEnumType.Create, "TransDll", "", "fail", transaction));
            Assert.False(connection.EventProcess(EnentEnumType.Create, "RefuseFirst", "", "order-1", transaction));
        }

        [Fact]
        public void SyncWebApiRulePostsTheRedisKeyAndRuleAndTheAnswerDecides()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:5092/");
            listener.Start();
            try
            {
                foreach (var redisKey in new[] { "order-1", "fail" })
                {
                    // The listener is served on another task before EventProcess runs, because
                    // EventProcess's result comes from the reply to its POST.
                    var posted = Task.Run(() => Answer(listener.GetContext()));
                    Assert.Equal(redisKey != "fail", connection.EventProcess(EnentEnumType.Create, "SyncWebApi", "", redisKey));
                    Assert.True(posted.Wait(10000));
                    Assert.Equal(redisKey, posted.Result.RedisKey);
                    // The posted rule carries its own URL, which is this listener's address.
                    Assert.Equal("http://127.0.0.1:5092/", posted.Result.EventHander.CN_S_WEBAPI_URL);
                }
                var answered = Task.Run(() => Answer(listener.GetContext()));
                // The call gives false, yet the endpoint still receives a POST, as the Wait below
                // confirms.
                Assert.False(connection.EventProcess(EnentEnumType.Create, "RefuseBeforeWebApi", "", "order-1"));
                Assert.True(answered.Wait(10000));
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void RuleNamingAMissingAssemblyGivesFalse()
        {
            // A rule whose assembly cannot be loaded gives false rather than throwing.
            Assert.False(connection.EventProcess(EnentEnumType.Create, "MissingDll", "", "order-1"));
        }

        /// <summary>
        /// A caller's 同步WebAPI endpoint: succeeds unless the redisKey is "fail".
        /// </summary>
        private static WebAPIViewModel Answer(HttpListenerContext context)
        {
            // Reads the whole JSON body into WebAPIViewModel; the reply is a serialized MsgEntity
            // whose Success is false only for the key "fail".
            var viewModel = JsonConvert.DeserializeObject<WebAPIViewModel>(new StreamReader(context.Request.InputStream).ReadToEnd());
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new MsgEntity { Success = viewModel.RedisKey != "fail" }));
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return viewModel;
        }

        /// <summary>
        /// A DbTransaction without a connection, only ever compared by reference, so Commit and
        /// Rollback do nothing.
        /// </summary>
        private class TestTransaction : DbTransaction
        {
            public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
            protected override DbConnection DbConnection => null;
            public override void Commit() { }
            public override void Rollback() { }
        }
    }
}
