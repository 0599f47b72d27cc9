/*
 * Shared constant strings for the rest of the code: status labels, the outIncInfo values sent to
 * the service, comparison operators, and the handler-type labels that EventProcess matches exactly
 * against each handler's CN_S_HANDLE_TYPE to pick how it is run.
 */
namespace ZENDARIX.MagicData.Common
{
    public class Constants
    {
        public const string Status_NormalCN = "正常";
        public const string Status_ReleaseCN = "待发布";
        public const string Status_DeleteCN = "删除";
        public const string Class_NoIncProperty = "NoIncProperty";
        public const string Class_IncProperty = "IncProperty";        
        /// <summary>
        /// These operator and event fields are static but not readonly or const, so any code can
        /// reassign them, and the change affects every comparison made afterwards.
        /// </summary>
        public static string Like = "like";
        public static string EQ = "=";
        public static string NotEQ = "!=";
        public static string EVENT_SYNC_DLL = "同步DLL";
        public static string EVENT_SYNC_TRANS_DLL = "同步事务DLL";
        public static string EVENT_ASYN_DLL = "异步DLL";
        public static string EVENT_ASYN_DLL_CALLBACK = "异步DLL回调";
        public static string EVENT_SYNC_WebAPI = "同步WebAPI";
        public static string EVENT_ASYN_WebAPI = "异步WebAPI";
        public static string EVENT_ASYN_WebAPI_CALLBACK = "异步WebAPI回调";
    }
}
