/*
 * Result of a transaction handler or WebAPI endpoint; Success decides the outcome.
 */
namespace ZENDARIX.MagicData.Model
{
    /// <summary>
    /// 事件处理结果
    /// </summary>
    public class MsgEntity
    {
        public bool Success { get; set; }
    }
}
