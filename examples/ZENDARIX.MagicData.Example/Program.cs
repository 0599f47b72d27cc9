/*
 * Demonstrates the MagicDataConnection client against a WebAPI at the URL given as the first
 * argument, or a local default. It prints the Order class's properties, its linked classes with
 * their properties and its Create rules, then runs the Create event for the key "Order:1".
 * OrderEventHandler has the same two-argument bool signature as the tests' SyncHandler, which they
 * use for 同步DLL rules.
 */
using System;
using ZENDARIX.MagicData.Common;
using ZENDARIX.MagicData.Model;

namespace ZENDARIX.MagicData.Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var connection = MagicDataConnection.Instance;
            connection.Initialize(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");

            Console.WriteLine("Order properties: " + connection.GetClassProperty("Order", "admin"));
            Console.WriteLine("Order linked classes: " + connection.GetLinkClassInfo("Order", "admin", Constants.Class_IncProperty));
            foreach (var rule in connection.GetClassEventList("Order", "", EnentEnumType.Create.ToString()))
            {
                // CN_I_EXEC_SORT is printed first, so the order the rules run in can be read.
                Console.WriteLine($"Order rule: {rule.CN_I_EXEC_SORT} {rule.CN_S_HANDLE_TYPE} {rule.CN_S_NAMESPACE}.{rule.CN_S_METHOD_NAME}");
            }
            Console.WriteLine(connection.EventProcess(EnentEnumType.Create, "Order", "", "Order:1"));
        }
    }

    /// <summary>
    /// The handler that the Order class's Create rule names in the stand-in's data.json.
    /// </summary>
    public class OrderEventHandler
    {
        /// <summary>
        /// Returning true reports success for this rule; the tests show that a false return makes
        /// EventProcess give false.
        /// </summary>
        public bool OnCreate(string redisKey, EventModelHander rule)
        {
            CMMLog.Info($"OrderEventHandler.OnCreate received {redisKey} from rule {rule.CN_S_HANDLE_TYPE}");
            return true;
        }
    }
}
