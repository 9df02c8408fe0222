using System;
using System.Collections;
using System.Windows.Forms;

namespace GalraRex
{
    /// <summary>
    /// 並べ替えの向き(ascending)を持つ列ヘッダー
    /// </summary>
    public class ColHeader : ColumnHeader
    {
        /// <summary>
        /// A SortComparer copies this value, so changing it later does not affect an existing
        /// comparer.
        /// </summary>
        public bool ascending;

        public ColHeader(string text, int width, HorizontalAlignment align, bool asc)
        {
            this.Text = text;
            this.Width = width;
            this.TextAlign = align;
            this.ascending = asc;
        }
    }

    /// <summary>
    /// 並べ替え用に項目と列番号を保持する
    /// </summary>
    public class SortWrapper
    {
        internal ListViewItem sortItem;
        internal int sortColumn;

        public SortWrapper(ListViewItem item, int column)
        {
            sortItem = item;
            sortColumn = column;
        }

        public string Text
        {
            // Column 0 is the item's own text. A column past the item's subitems throws.
            get { return sortItem.SubItems[sortColumn].Text; }
        }

        /// <summary>列の文字列で並べる(ascendingがfalseなら逆順)</summary>
        public class SortComparer : IComparer
        {
            bool ascending;

            public SortComparer(bool asc)
            {
                this.ascending = asc;
            }

            public int Compare(object x, object y)
            {
                // Case is ignored using the current culture, so "abc" and "ABC" compare equal.
                int result = string.Compare(((SortWrapper)x).Text, ((SortWrapper)y).Text, StringComparison.CurrentCultureIgnoreCase);
                // Descending order is the same comparison with its sign reversed.
                return ascending ? result : -result;
            }
        }
    }
}
