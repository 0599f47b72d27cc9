// Stand-in for the MagicData WebAPI server, which is not part of this repository and cannot be had here.
// It serves only the routes that MagicDataConnection calls, each answer computed from a JSON data file of
// classes (their properties, son classes, linked classes and event rules) and the request's query string.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MagicDataWebApi
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            Start(prefix, dataFile);
            Console.WriteLine("MagicData WebAPI stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Answers on prefix, in the background, from the classes of dataFile (an object keyed by class name).
        /// </summary>
        public static HttpListener Start(string prefix, string dataFile)
        {
            var classes = JObject.Parse(File.ReadAllText(dataFile));
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    var answer = Answer(classes, context.Request.Url.Segments.Last(), context.Request.QueryString);
                    var bytes = Encoding.UTF8.GetBytes(answer == null ? "" : answer.ToString(Formatting.None));
                    context.Response.StatusCode = answer == null ? 404 : 200;
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static JToken Answer(JObject classes, string route, NameValueCollection query)
        {
            var className = query["className"] ?? "";
            var classInfo = ClassInfo(classes, className);
            switch (route)
            {
                case "GetClassProperty":
                    return new JArray(Properties(classes, className, query["incSonClassProperty"] == "True"));
                case "GetLinkClassInfo":
                    return new JArray(List(classInfo, "LinkClasses").Select(link => query["outIncInfo"] == "IncProperty"
                        ? new JObject(new JProperty("Name", link), new JProperty("Properties", new JArray(Properties(classes, (string)link, false))))
                        : new JObject(new JProperty("Name", link))));
                case "EventProcessForAction":
                    return new JArray(List(classInfo, "Events").Where(rule => (string)rule["Event"] == query["action"]));
                case "EventProcess":
                    return new JArray(List(classInfo, "Events").Where(rule => (string)rule["Event"] == query["method"]));
                default:
                    return null;
            }
        }

        private static IEnumerable<JToken> Properties(JObject classes, string className, bool incSonClassProperty)
        {
            var classInfo = ClassInfo(classes, className);
            var properties = List(classInfo, "Properties");
            if (!incSonClassProperty)
                return properties;
            return properties.Concat(List(classInfo, "SonClasses").SelectMany(son => Properties(classes, (string)son, true)));
        }

        /// <summary>
        /// The class of that name; an unknown class has no properties, son classes, linked classes or rules.
        /// </summary>
        private static JToken ClassInfo(JObject classes, string className)
        {
            return classes[className] ?? new JObject();
        }

        private static IEnumerable<JToken> List(JToken classInfo, string name)
        {
            return (classInfo[name] ?? new JArray()).Children();
        }
    }
}
