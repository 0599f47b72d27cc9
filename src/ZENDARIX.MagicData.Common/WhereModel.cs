using System.Linq.Expressions;

namespace ZENDARIX.MagicData.Common
{
    /// <summary>
    /// One textual filter: a field or condition, its comparison type and the value, all as strings.
    /// </summary>
    public class WhereModel
    {
        public string Condition { get; set; }
        public string ConditionType { get; set; }
        public string ConditionValue { get; set; }
    }
}
