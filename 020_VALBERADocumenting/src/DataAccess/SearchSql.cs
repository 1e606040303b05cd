using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using VALBERA.Documenting.Search;

namespace VALBERA.Documenting.DataAccess
{
    /// <summary>
    /// Builds the WHERE part of a search: each search text must be found in one of the given
    /// text columns, and the creation and update times must lie in their intervals. The texts
    /// and times go in as parameters.
    /// </summary>
    internal class SearchSql
    {
        private readonly StringBuilder _where = new StringBuilder();
        private readonly List<SQLiteParameter> _parameters = new List<SQLiteParameter>();

        public SearchSql(SearchCondition condition, params string[] textColumns)
        {
            for (int i = 0; condition.SearchKeys != null && i < condition.SearchKeys.Length; i++)
            {
                string name = "@key" + i;
                List<string> likes = new List<string>();
                foreach (string column in textColumns)
                    likes.Add(string.Format("{0} LIKE {1} ESCAPE '\\'", column, name));
                And("(" + string.Join(" OR ", likes.ToArray()) + ")");
                _parameters.Add(new SQLiteParameter(name, "%" + EscapeLike(condition.SearchKeys[i]) + "%"));
            }
            DateTime now = DateTime.Now;
            DateTime? created = SearchCondition.GetStartTime(condition.CreationTime, now);
            if (created.HasValue)
                And("CreationTime >= @created", new SQLiteParameter("@created", created.Value.Ticks));
            DateTime? updated = SearchCondition.GetStartTime(condition.UpdateTime, now);
            if (updated.HasValue)
                And("UpdateTime >= @updated", new SQLiteParameter("@updated", updated.Value.Ticks));
        }

        /// <summary>
        /// Adds a condition that must hold too.
        /// </summary>
        public void And(string condition, params SQLiteParameter[] parameters)
        {
            _where.Append(_where.Length == 0 ? " WHERE " : " AND ").Append(condition);
            _parameters.AddRange(parameters);
        }

        public string Where
        {
            get { return _where.ToString(); }
        }

        public List<SQLiteParameter> Parameters
        {
            get { return _parameters; }
        }

        private static string EscapeLike(string text)
        {
            return text.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
        }
    }
}
