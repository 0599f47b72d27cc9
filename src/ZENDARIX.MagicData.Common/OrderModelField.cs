/*
 * A single sort key: a property name and whether it sorts descending.
 */
namespace ZENDARIX.MagicData.Common
{
    public class OrderModelField
    {
        public string propertyName { get; set; }
        public bool IsDESC { get; set; }
    }
}
