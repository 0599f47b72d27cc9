/*
 * Client for the metadata web service, exposed as one process-wide instance. Initialize stores the
 * base URL; the Get* lookups append an action name and query string to it and read the reply
 * through HttpGet. EventProcess fetches the handlers for an entity event, sorts them by execution
 * order, and runs each one by its handle type. DLL handlers are loaded by reflection through
 * ExecDll and cached in ObjectCache. WebAPI handlers are posted as JSON through GetWebRequest. Its
 * boolean result is false when a synchronous handler reports failure or anything throws.
 */
using ZENDARIX.MagicData.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting;
using System.Text;
using System.Threading.Tasks;

namespace ZENDARIX.MagicData.Common
{
    public class MagicDataConnection
    {
        /// <summary>
        /// Built once by the static initializer. The constructor is private, so Instance is the
        /// only way to reach the object, and WebApiUrl is shared by every caller in the process.
        /// </summary>
        private static readonly MagicDataConnection instance = new MagicDataConnection();
        public static MagicDataConnection Instance
        {
            get
            {
                return MagicDataConnection.instance;
            }
        }
        private MagicDataConnection()
        {
        }
        /// <summary>
        /// 完整的WEBAPI URL
        /// </summary>
        public string WebApiUrl { get; set; }

        /// <summary>
        /// A null or empty argument leaves the current WebApiUrl unchanged. Action names are
        /// appended straight after WebApiUrl, so it must end with the path separator.
        /// </summary>
        public void Initialize(string webApiUrl)
        {
            if (!string.IsNullOrEmpty(webApiUrl))
            {
                this.WebApiUrl = webApiUrl;
            }            
        }

        /// <summary>
        /// Sends a POST to the whole URL, query included, with the text after the first "?" as the
        /// form-encoded body. Any exception returns an empty string, so a failure can't be told
        /// apart from an empty reply.
        /// </summary>
        public string GetWebRequest(string param)
        {
            string result = "";
            HttpWebRequest request = null;
            Stream requestStream = null;
            HttpWebResponse response = null;
            Stream responseStream = null;
            StreamReader reader = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(param);
                request.Timeout = 60000;
                request.KeepAlive = false;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                var encoding = Encoding.UTF8;
                // The body is whatever follows the first "?". For "a?x=1", IndexOf gives 1, so
                // Substring(2, 5 - 1 - 1) is "x=1". With no "?", IndexOf is -1 and the body
                // becomes the whole string.
                var bytes = encoding.GetBytes(param.Substring(param.IndexOf("?") + 1, param.Length - param.IndexOf("?") - 1));
                request.ContentLength = bytes.Length;
                requestStream = request.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);

                response = (HttpWebResponse)request.GetResponse();
                responseStream = response.GetResponseStream();
                reader = new StreamReader(responseStream, Encoding.UTF8);
                result = reader.ReadToEnd();
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
                // The finally block runs after the early return in the catch as well, so every
                // object that was opened is closed on both paths.
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();

                //关闭请求发送流  
                if (requestStream != null)
                {
                    requestStream.Close();
                }

                //关闭响应流
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }
                
            }
            return result;
        }
        /// <summary>
        /// 获取webRequest
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public string GetWebRequest(string url, string data, string contentType)
        {
            string result = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // The timeout is in milliseconds: 1,000,000 ms is about 16.7 minutes, against 60
                // seconds in the single-argument overload.
                request.Timeout = 1000000;
                request.Method = "post";
                request.ContentType = contentType;
                request.KeepAlive = false;

                var encoding = Encoding.UTF8;
                var bytes = encoding.GetBytes(data);
                request.ContentLength = bytes.Length;
                Stream requestStream = request.GetRequestStream();
                //写入数据
                requestStream.Write(bytes, 0, bytes.Length);

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream, Encoding.UTF8);
                result = reader.ReadToEnd();
                if (!string.IsNullOrEmpty(result))
                {
                    // Unwraps a reply that was serialized as a JSON string. A body like
                    // "{\"Success\":true}" with its outer quotes loses every backslash and then
                    // both quotes, leaving {"Success":true}. Every backslash in the body is
                    // removed, not only escape characters.
                    result = result.Replace("\\", "");
                    result = result.TrimEnd('"').TrimStart('"');
                }
                // Cleanup happens only on success. When an exception is thrown, the catch sets an
                // empty result and these objects are not closed here.
                if (request != null)
                {
                    request.Abort();
                }
                if (response != null)
                {
                    response.Dispose();
                    response.Close(); 
                }
                if (responseStream != null)
                {
                    responseStream.Dispose();
                    responseStream.Close(); 
                }
                if (reader != null)
                {
                    reader.Dispose();
                    reader.Close();
                }
            }
            catch
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Adds "?" only when paramStr is non-empty, so callers may also pass a URL that already
        /// carries its query. Nothing is caught here: network and HTTP errors reach the caller, and
        /// EventProcess turns them into false.
        /// </summary>
        public string HttpGet(string webUrl, string paramStr = "")
        {
            var req = (HttpWebRequest)WebRequest.Create(webUrl + (paramStr == "" ? "" : "?") + paramStr);
            req.Method = "GET";
            req.ContentType = "text/html;charset=UTF-8";
            HttpWebResponse myResponse = (HttpWebResponse)req.GetResponse();
            Stream stream = myResponse.GetResponseStream();
            StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
            string content = reader.ReadToEnd();
            reader.Close();
            stream.Close();
            return content;
        }

        /// <summary>
        /// 获取本体模型
        /// </summary>
        /// <param name="className">本体名称</param>
        /// <param name="roles">当前用户角色</param>
        /// <param name="feature">返回字段的筛选值,才可用</param>
        /// <param name="functionName">业务功能模块</param>
        /// <param name="incSonClassProperty">是否包含子类属性</param>
        /// <returns></returns>
        public string GetClassProperty(string className, string roles, string outIncInfo = Constants.Class_NoIncProperty, string feature = "", string functionName = "", bool incSonClassProperty = true)
        {
            // Each value is put into the query string as given, with no URL encoding. The boolean
            // becomes "True" or "False".
            return HttpGet($"{WebApiUrl}GetClassProperty?className={className}&roles={roles}&outIncInfo={outIncInfo}&feature={feature}&functionName={functionName}&incSonClassProperty={incSonClassProperty}");
        }

        private string GetAllClassInfo(string roles, string outIncInfo = Constants.Class_NoIncProperty, string functionName = "")
        {
            return HttpGet(WebApiUrl + "GetAllClassInfo?roles=" + roles + "&outIncInfo=" + outIncInfo + "&functionName=" + functionName);
        }

        public string GetLinkClassInfo(string className, string roles, string outIncInfo = Constants.Class_NoIncProperty, string functionName = "")
        {
            return HttpGet(WebApiUrl + "GetLinkClassInfo?className=" + className + "&roles=" + roles + "&outIncInfo=" + outIncInfo + "&functionName=" + functionName);
        }

        private string GetSonClassInfo(string className, string roles, string outIncInfo = Constants.Class_NoIncProperty, string functionName = "")
        {
            return HttpGet(WebApiUrl + "GetSonClassInfo?className=" + className + "&roles=" + roles + "&outIncInfo=" + outIncInfo + "&functionName=" + functionName);
        }

        /// <summary>
        /// 获取实体事件触发规则  根据实体名称，方法名，或者实体的唯一标识获取可触发的事件  根据方法名匹配的时候，考虑是否用like匹配，因为可能存在通配符的情况
        /// 业务组合 根据实体名称获取实体创建的时候，需要执行的所有标识的规则  根据实体名称获取实体修改的时候，需要执行的所有的规则  根据实体名称，以及标识获取实体删除的时候，需要执行的所有的规则
        /// </summary>
        public List<EventModelHander> GetClassEventListForAction(string className, EnentActionType action, string functionName)
        {
            // A null functionName is sent as an empty value rather than being dropped from the
            // query.
            if(functionName==null)functionName = "";
            List<EventModelHander> list = new List<EventModelHander>();
            // action is written through its enum name. An empty reply gives an empty list, not
            // null.
            string result = HttpGet(WebApiUrl + "EventProcessForAction?className=" + className + "&functionName=" + functionName + "&action=" + action);
            if (!string.IsNullOrEmpty(result))
            {
                list = JsonConvert.DeserializeObject<List<EventModelHander>>(result);
            }
            return list;
        }

        public List<EventModelHander> GetClassEventList(string className, string functionName, string method = null, string redisKey = null)
        {
            List<EventModelHander> list = new List<EventModelHander>();
            // Only className, method and redisKey go into the query. A null method or redisKey
            // becomes an empty value after "=".
            string result = HttpGet(WebApiUrl + "EventProcess?className=" + className + "&method=" + method + "&redisKey=" + redisKey);
            if (!string.IsNullOrEmpty(result))
            {
                list = JsonConvert.DeserializeObject<List<EventModelHander>>(result);
            }
            return list;
        }       

        /// <summary>
        /// With a transaction, only EVENT_SYNC_TRANS_DLL handlers run. Without one, every other
        /// handler type runs and the transactional ones are skipped. A handler type that matches no
        /// branch is ignored.
        /// </summary>
        public bool EventProcess(EnentEnumType eventType, string className, string functionName, string redisKey, System.Data.Common.DbTransaction _DbTransaction = null)
        {
            bool result = true;
            try
            {
                // The event type's enum name is passed as the method filter. Handlers then run in
                // ascending CN_I_EXEC_SORT order.
                List<EventModelHander> list = GetClassEventList(className, functionName, eventType.ToString(), redisKey);
                foreach (var eventHander in list.OrderBy(p => p.CN_I_EXEC_SORT))
                {
                    //同步流程，CN_S_HANDLE_TYPE为DLL时，获取程序集，执行方法
                    //判断是否处理类型 是扩展类 BLL DAL 还是DLL
                    if (eventHander.CN_S_HANDLE_TYPE == Constants.EVENT_SYNC_DLL && !string.IsNullOrEmpty(eventHander.CN_S_NAMESPACE) && !string.IsNullOrEmpty(eventHander.CN_S_METHOD_NAME)&& _DbTransaction == null)
                    {
                        var parameters = new object[] { redisKey, eventHander };
                        // A synchronous DLL method must return a bool: the cast throws otherwise,
                        // and the catch turns that into false for the whole call.
                        var d = ExecDll(eventHander, parameters);
                        if (!(bool)d)
                            result = false;
                    }

                    //事务处理DLL
                    if(eventHander.CN_S_HANDLE_TYPE == Constants.EVENT_SYNC_TRANS_DLL && !string.IsNullOrEmpty(eventHander.CN_S_NAMESPACE) && !string.IsNullOrEmpty(eventHander.CN_S_METHOD_NAME) && _DbTransaction != null)
                    {
                        var parameters = new object[] { redisKey, eventHander , _DbTransaction};
                        // The transactional method receives the transaction as its third argument.
                        // Its result is read through dynamic, so it only needs a readable Success
                        // member.
                        dynamic d = ExecDll(eventHander, parameters);
                        if (!d.Success)
                            result = false;
                    }

                    //异步DLL
                    if (eventHander.CN_S_HANDLE_TYPE == Constants.EVENT_ASYN_DLL && !string.IsNullOrEmpty(eventHander.CN_S_NAMESPACE) && !string.IsNullOrEmpty(eventHander.CN_S_METHOD_NAME) && _DbTransaction == null)
                    {
                        // Asynchronous DLL and callback handlers are invoked in place and their
                        // results are discarded. This call still waits for them to return, and an
                        // exception they throw still ends the loop.
                        var d = ExecDll(eventHander, new object[] { redisKey, eventHander });
                                                                           
                    }
                    //异步DLL回调
                    if (eventHander.CN_S_HANDLE_TYPE == Constants.EVENT_ASYN_DLL_CALLBACK && !string.IsNullOrEmpty(eventHander.CN_S_NAMESPACE) && !string.IsNullOrEmpty(eventHander.CN_S_METHOD_NAME) && _DbTransaction == null)
                    {
                        var d = ExecDll(eventHander, new object[] { redisKey, eventHander });
                    }
                    //同步WebAPI
                    if (eventHander.CN_S_HANDLE_TYPE == Constants.EVENT_SYNC_WebAPI && !string.IsNullOrEmpty(eventHander.CN_S_WEBAPI_URL) && _DbTransaction == null)
                    {                        
                        WebAPIViewModel viewModel = new WebAPIViewModel();
                        viewModel.RedisKey = redisKey;
                        viewModel.EventHander = eventHander;
                        string json = JsonConvert.SerializeObject(viewModel);
                        var c = this.GetWebRequest(eventHander.CN_S_WEBAPI_URL, json, "application/json");
                        // When GetWebRequest fails it returns an empty string, which deserializes
                        // to null. Reading Success then throws, and the catch reports false.
                        var d = JsonConvert.DeserializeObject<MsgEntity>(c);
                        if (!d.Success)
                            result = false;

                    }
                    
                    if (eventHander.CN_S_HANDLE_TYPE == Constants.EVENT_ASYN_WebAPI && !string.IsNullOrEmpty(eventHander.CN_S_WEBAPI_URL) && _DbTransaction == null)
                    {
                        WebAPIViewModel viewModel = new WebAPIViewModel();
                        viewModel.RedisKey = redisKey;
                        viewModel.EventHander = eventHander;
                        string json = JsonConvert.SerializeObject(viewModel);
                        // The reply is ignored. GetWebRequest catches its own errors, so a failed
                        // asynchronous call does not change the result.
                        this.GetWebRequest(eventHander.CN_S_WEBAPI_URL, json, "application/json");
                    }
                    if (eventHander.CN_S_HANDLE_TYPE == Constants.EVENT_ASYN_WebAPI_CALLBACK && !string.IsNullOrEmpty(eventHander.CN_S_WEBAPI_URL) && _DbTransaction == null)
                    {
                        WebAPIViewModel viewModel = new WebAPIViewModel();
                        viewModel.RedisKey = redisKey;
                        viewModel.EventHander = eventHander;
                        string json = JsonConvert.SerializeObject(viewModel);
                        this.GetWebRequest(eventHander.CN_S_WEBAPI_URL, json, "application/json");
                    }
                }

            }
            catch
            {
                // An exception stops the loop, so handlers later in the sort order never run. This
                // only records failure and does not undo handlers that already ran.
                result = false;
            }
            return result;
        }
       
        private async Task AsynEventProcess(EnentEnumType eventType, string className, string redisKey)
        {
            await Task.Run(() => {
                try
                {
                    List<EventModelHander> list = GetClassEventList(className, eventType.ToString(), null, redisKey);
                    foreach (var eventHander in list.OrderBy(p => p.CN_I_EXEC_SORT))//顺序执行
                    {
                    }
                }
                catch
                {
                  
                }
            });
            
        }
               

        /// <summary>
        /// 动态调用指定程序集 方法
        /// </summary>
        private object ExecDll(EventModelHander hander, object[] parameters)
        {
            // The assembly name is the namespace minus its last segment. "A.B.C" gives assembly
            // "A.B" and type "A.B.C". A one-segment value gives an empty assembly name.
            string nameSpace = hander.CN_S_NAMESPACE;
            string dllName = "";
            var items = nameSpace.Split('.');
            for (int i = 0; i < items.Length - 1; i++)
            {
                dllName += items[i] + ".";
            }
            if (dllName != "") dllName = dllName.Substring(0, dllName.Length - 1);
            string methodName = hander.CN_S_METHOD_NAME;

            //指定要动态创建的类是在哪一个dll或exe(得到创建类的路径)
            ObjectHandle handle;
            // The handle is cached under the full type name. Later calls reuse the object it wraps
            // instead of creating a new instance, so all events share that instance's state.
            object cacheObject = ObjectCache.GetCache(nameSpace);
            if (cacheObject == null)
            {
                try
                {
                    handle = Activator.CreateInstance(dllName, nameSpace);
                    ObjectCache.SetCache(nameSpace, handle);
                }
                catch(Exception ex)
                {
                    // Only the message is kept. The original exception type and stack trace are
                    // lost at this point.
                    throw new Exception(ex.Message);
                }
            }
            else
                handle= cacheObject as ObjectHandle;
            object handler = handle.Unwrap();
            Type ctype = handler.GetType();
            // The method is looked up by name alone, so the parameter array must match its
            // signature in count and type.
            var method = ctype.GetMethod(methodName);
            return method.Invoke(handler, parameters);
        }
    }
}
