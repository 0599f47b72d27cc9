/*
 * The three events whose rules EventProcess and GetClassEventList look up.
 */
namespace ZENDARIX.MagicData.Model
{
    /// <summary>
    /// 事件类型：创建、修改、删除
    /// </summary>
    public enum EnentEnumType
    {
        Create,
        Update,
        Delete
    }
}
