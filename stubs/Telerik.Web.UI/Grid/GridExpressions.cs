// Stands in for Telerik UI for ASP.NET AJAX (grid sort and group-by expressions): written from the
// project's calls. Expressions are text such as "Name ASC" and "Country Group By Country".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.Web.UI
{
    public class GridSortExpression
    {
        public string FieldName { get; set; }
        public GridSortOrder SortOrder { get; set; }

        /// <summary>"Field ASC", "Field DESC", or the field alone when not sorted.</summary>
        public override string ToString()
        {
            switch (SortOrder)
            {
                case GridSortOrder.Ascending: return FieldName + " ASC";
                case GridSortOrder.Descending: return FieldName + " DESC";
                default: return FieldName;
            }
        }

        public static GridSortExpression Parse(string text)
        {
            string[] parts = (text ?? string.Empty).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var expression = new GridSortExpression { FieldName = parts.Length > 0 ? parts[0] : string.Empty, SortOrder = GridSortOrder.Ascending };
            if (parts.Length > 1)
            {
                string order = parts[parts.Length - 1].ToUpperInvariant();
                if (order == "DESC" || order == "DESCENDING")
                    expression.SortOrder = GridSortOrder.Descending;
                else if (order == "NONE")
                    expression.SortOrder = GridSortOrder.None;
            }
            return expression;
        }
    }

    /// <summary>The sort expressions of a table view, applied in order.</summary>
    public class GridSortExpressionCollection : IEnumerable
    {
        private readonly List<GridSortExpression> _list = new List<GridSortExpression>();

        public int Count
        {
            get { return _list.Count; }
        }

        public GridSortExpression this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>Adds or replaces the expression for the same field.</summary>
        public void AddSortExpression(GridSortExpression expression)
        {
            if (expression == null || string.IsNullOrEmpty(expression.FieldName))
                return;
            int index = _list.FindIndex(x => string.Equals(x.FieldName, expression.FieldName, StringComparison.OrdinalIgnoreCase));
            if (expression.SortOrder == GridSortOrder.None)
            {
                if (index >= 0)
                    _list.RemoveAt(index);
                return;
            }
            if (index >= 0)
                _list[index] = expression;
            else
                _list.Add(expression);
        }

        public void AddSortExpression(string expression)
        {
            AddSortExpression(GridSortExpression.Parse(expression));
        }

        public void RemoveSortExpression(GridSortExpression expression)
        {
            if (expression != null)
                _list.RemoveAll(x => string.Equals(x.FieldName, expression.FieldName, StringComparison.OrdinalIgnoreCase));
        }

        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>The order a field is sorted in, None when absent.</summary>
        public GridSortOrder GetSortOrder(string fieldName)
        {
            GridSortExpression expression = _list.FirstOrDefault(x => string.Equals(x.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
            return expression == null ? GridSortOrder.None : expression.SortOrder;
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public override string ToString()
        {
            return string.Join(", ", _list.Select(x => x.ToString()));
        }

        internal void Load(string text)
        {
            _list.Clear();
            foreach (string part in (text ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                AddSortExpression(part);
        }
    }

    public class GridGroupByField
    {
        public string FieldName { get; set; }
        public string HeaderText { get; set; }
    }

    /// <summary>
    /// A group-by expression "Field[ Header][, ...] Group By Field[ ASC|DESC]": the select fields
    /// name what the group header shows, the group-by fields what the rows are grouped on.
    /// </summary>
    public class GridGroupByExpression
    {
        private string _expression = string.Empty;
        private readonly List<GridGroupByField> _selectFields = new List<GridGroupByField>();
        private readonly List<GridGroupByField> _groupByFields = new List<GridGroupByField>();

        public string Expression
        {
            get { return _expression; }
            set
            {
                _expression = value ?? string.Empty;
                _selectFields.Clear();
                _groupByFields.Clear();
                int at = _expression.IndexOf(" group by ", StringComparison.OrdinalIgnoreCase);
                string select = at >= 0 ? _expression.Substring(0, at) : _expression;
                string groupBy = at >= 0 ? _expression.Substring(at + " group by ".Length) : _expression;
                foreach (string part in select.Split(','))
                    AddField(_selectFields, part);
                foreach (string part in groupBy.Split(','))
                    AddField(_groupByFields, part);
            }
        }

        public List<GridGroupByField> SelectFields
        {
            get { return _selectFields; }
        }

        public List<GridGroupByField> GroupByFields
        {
            get { return _groupByFields; }
        }

        private static void AddField(List<GridGroupByField> fields, string text)
        {
            string[] words = text.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            // This stub drops ASC and DESC, so a group-by field keeps no sort order. In Telerik
            // they set the GridGroupByField's SortOrder. Aggregates such as Count(Country) are not
            // parsed here either: the whole word stays in FieldName.
            string header = string.Join(" ", words.Skip(1).Where(w => !string.Equals(w, "ASC", StringComparison.OrdinalIgnoreCase) && !string.Equals(w, "DESC", StringComparison.OrdinalIgnoreCase)));
            fields.Add(new GridGroupByField { FieldName = words[0], HeaderText = header.Length > 0 ? header : words[0] });
        }
    }

    public class GridGroupByExpressionCollection : IEnumerable
    {
        private readonly List<GridGroupByExpression> _list = new List<GridGroupByExpression>();

        public int Count
        {
            get { return _list.Count; }
        }

        public GridGroupByExpression this[int index]
        {
            get { return _list[index]; }
        }

        public void Add(GridGroupByExpression expression)
        {
            if (expression != null)
                _list.Add(expression);
        }

        public void Add(string expression)
        {
            Add(new GridGroupByExpression { Expression = expression });
        }

        public void Clear()
        {
            _list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        internal string[] Save()
        {
            return _list.Select(x => x.Expression).ToArray();
        }

        internal void Load(string[] expressions)
        {
            _list.Clear();
            foreach (string expression in expressions ?? new string[0])
                Add(expression);
        }
    }
}
