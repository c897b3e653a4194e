/*
 * Pairs a string value with the name of the column it came from.
 */
namespace RenviRo
{
    public class DataItem
    {
        public string Value { get; set; }

        public string ColName { get; set; }

        public DataItem(string val, string colName)
        {
            Value = val;
            ColName = colName;
        }
    }
}
