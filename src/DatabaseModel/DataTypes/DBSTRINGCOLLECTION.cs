/*
 * Splits a comma-separated text at every comma, without trimming, and gives the items by index
 * along with their count.
 */
namespace DotaHIT.DatabaseModel.DataTypes
{
    /// <summary>
    /// The items of a comma list.
    /// </summary>
    public class DBSTRINGCOLLECTION
    {
        private string[] items;

        public DBSTRINGCOLLECTION(string text)
        {
            // Null or empty text gives no items. "a,,b" gives three items, the middle one empty.
            items = string.IsNullOrEmpty(text) ? new string[0] : text.Split(',');
        }

        public string this[int index]
        {
            get { return items[index]; }
        }

        public int Size
        {
            get { return items.Length; }
        }
    }
}
