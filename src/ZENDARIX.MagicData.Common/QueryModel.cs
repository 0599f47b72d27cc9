using System.Collections.Generic;

namespace ZENDARIX.MagicData.Common
{
    /// <summary>
    /// A paging query: one filter, page index and size, an ordered list of sort keys, and the
    /// target database kind.
    /// </summary>
    public class QueryModel
    {
        public WhereModel whereModel { get; set; }

        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public List<OrderModelField> orderModelField { get; set; }
        public DataType DataBase { get; set; }
    }

    public enum DataType
    {
        /// <summary>
        /// Explicit values start at 1, so a default DataType of 0 matches none of the named
        /// members.
        /// </summary>
        MsSQL = 1,
        MySQL = 2,
        Oracle = 3
    }


}
