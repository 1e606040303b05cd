using System.Drawing;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A paged list of rows whose checked values are the items themselves.
    /// </summary>
    public class ucPageList<TValue> : ucGenericPageList<TValue, TValue>
    {
    }

    /// <summary>
    /// The text formats the page lists' item painters use.
    /// </summary>
    public static class ucPageList
    {
        public static StringFormat MiddleLeftFormat
        {
            get { return ucGenericPageList<object, object>.MiddleLeftFormat; }
        }
    }
}
