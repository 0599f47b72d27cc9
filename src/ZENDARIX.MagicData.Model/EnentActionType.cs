/*
 * The three entity actions a rule list can be asked for.
 */
namespace ZENDARIX.MagicData.Model
{
    /// <summary>
    /// 实体动作：创建、修改、删除
    /// </summary>
    public enum EnentActionType
    {
        Create,
        Update,
        Delete
    }
}
