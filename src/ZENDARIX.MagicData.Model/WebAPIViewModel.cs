/*
 * Body posted as JSON to a 同步WebAPI rule's URL: the redis key and the rule.
 */
namespace ZENDARIX.MagicData.Model
{
    /// <summary>
    /// 调用WebAPI事件时提交的数据
    /// </summary>
    public class WebAPIViewModel
    {
        public string RedisKey { get; set; }
        public EventModelHander EventHander { get; set; }
    }
}
