/*
 * One event rule: its run position, handler kind, target type and method, and the URL a WebAPI
 * rule posts to.
 */
namespace ZENDARIX.MagicData.Model
{
    /// <summary>
    /// 实体事件触发规则
    /// </summary>
    public class EventModelHander
    {
        public int CN_I_EXEC_SORT { get; set; }
        public string CN_S_HANDLE_TYPE { get; set; }
        public string CN_S_NAMESPACE { get; set; }
        public string CN_S_METHOD_NAME { get; set; }
        public string CN_S_WEBAPI_URL { get; set; }
    }
}
