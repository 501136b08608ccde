// Part of the MariaDbBridge provider (stands in for System.Data.SqlClient over MySqlConnector):
// the text of an inline (CommandType.Text) command, written in T-SQL, with each T-SQL form that
// MariaDB lacks written in MariaDB's own, once per form:
// - expressions: ISNULL(a, b) as IFNULL, GETDATE()/GETUTCDATE(), DATEADD/DATEDIFF, CONVERT(type, x[, 101]),
//   LEN, CAST(x AS BIT|NVARCHAR|VARCHAR), STUFF((SELECT .. FOR XML PATH('')), ..) as INSERT(GROUP_CONCAT ..),
//   string joins with + where an operand is a string literal as CONCAT, x += y, #Temp names, a LIKE
//   pattern's "[[]" as '[', a backslash in a literal (itself in T-SQL);
// - a batch without separators is cut into statements; SET ROWCOUNT n caps the selects after it with
//   LIMIT n, @@ROWCOUNT is ROW_COUNT() or FOUND_ROWS(), DECLARE @x and a parameter the batch assigns
//   are user variables, IF .. BEGIN .. END [ELSE ..] is MariaDB's IF .. THEN .. END IF;
// - SELECT .. INTO #T and CREATE TABLE #T are temporary tables; SELECT [DISTINCT] TOP n has LIMIT n; the
//   ORDER BY of a UNION names its columns without their tables;
// - UPDATE/DELETE .. FROM .. and OUTPUT .. INTO #T are MariaDB's multi-table forms, the OUTPUT rows
//   selected first by the same FROM/WHERE; a table-valued function in FROM/JOIN/APPLY is a procedure
//   of the same name that fills a temporary table of that name (db/), called first and copied.
// A form it does not know passes through unchanged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MariaDbBridge
{
    internal static class BridgeSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase;
        private static readonly Regex IsNull = new Regex(@"\bISNULL(?=\s*\()", Options);
        private static readonly Regex Top = new Regex(@"\bSELECT\s+(?:DISTINCT\s+)?(TOP\s*(?:\(\s*(\d+)\s*\)|(\d+)\b)(?!\s*(?:PERCENT|WITH\s+TIES)\b)\s*)", Options);
        private static readonly Regex TempName = new Regex(@"(?<![\w\[`])#(\w+)", Options);
        private static readonly Regex AddTo = new Regex(@"([\w\.\[\]@`#]+)\s*\+=", Options);
        private static readonly Regex Word = new Regex(@"\G[A-Za-z_]\w*", Options);
        private static readonly Regex TableFunction = new Regex(@"\b(FROM|JOIN|(?:OUTER|CROSS)\s+APPLY)\s+((?:\[?\w+\]?\s*\.\s*)?\[?(\w+)\]?)\s*\(", Options);
        private static readonly Regex FollowsTable = new Regex(@"^\s*(?:$|[),;]|(?:LEFT|RIGHT|INNER|OUTER|CROSS|FULL|JOIN|WHERE|GROUP|ORDER|HAVING|UNION)\b)", Options);
        private static readonly Regex Alias = new Regex(@"\G\s+(?:AS\s+)?(?!(?:LEFT|RIGHT|INNER|OUTER|CROSS|FULL|JOIN|ON|WHERE|AND|OR|GROUP|ORDER|HAVING|UNION|SET)\b)([A-Za-z_]\w*)", Options);

        /// <summary>Words that start another statement or join another select to this one (not a call such as INSERT(..)).</summary>
        private static readonly Regex StatementWord = new Regex(@"\G(?:SELECT|INSERT|UPDATE|DELETE|DROP|DECLARE|SET|IF|CREATE|EXEC|EXECUTE|TRUNCATE|WHILE|PRINT|RETURN|UNION|EXCEPT|INTERSECT)\b(?!\s*\()", Options);

        private static readonly HashSet<string> StatementStart = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "SELECT", "INSERT", "UPDATE", "DELETE", "DROP", "DECLARE", "SET", "CREATE", "IF", "BEGIN", "END", "ELSE", "TRUNCATE" };

        private static readonly Dictionary<string, string> DateParts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "YEAR", "YEAR" }, { "YY", "YEAR" }, { "YYYY", "YEAR" }, { "QUARTER", "QUARTER" }, { "QQ", "QUARTER" }, { "Q", "QUARTER" },
            { "MONTH", "MONTH" }, { "MM", "MONTH" }, { "M", "MONTH" }, { "WEEK", "WEEK" }, { "WK", "WEEK" }, { "WW", "WEEK" },
            { "DAY", "DAY" }, { "DD", "DAY" }, { "D", "DAY" }, { "HOUR", "HOUR" }, { "HH", "HOUR" },
            { "MINUTE", "MINUTE" }, { "MI", "MINUTE" }, { "N", "MINUTE" }, { "SECOND", "SECOND" }, { "SS", "SECOND" }, { "S", "SECOND" }
        };

        /// <summary>What the statements before the one being written left behind.</summary>
        private sealed class Batch
        {
            public int RowCount;
            public bool LastWasSelect;
            public int Functions;
        }

        public static string Rewrite(string sql)
        {
            List<string> statements = Split(sql).Select(Expressions).ToList();
            var batch = new Batch();
            AssignedParameters(statements);
            var output = new List<string>();
            for (int i = 0; i < statements.Count;)
            {
                Emit(statements, ref i, output, batch);
            }
            return string.Join(";\n", output);
        }

        #region Expressions

        private static string Expressions(string sql)
        {
            sql = Backslashes(sql);
            sql = Outside(sql, TempName, m => "`#" + m.Groups[1].Value + "`");
            sql = Outside(sql, AddTo, m => m.Groups[1].Value + " = " + m.Groups[1].Value + " +");
            sql = Outside(sql, new Regex(@"\bGETDATE\s*\(\s*\)", Options), m => "NOW()");
            sql = Outside(sql, new Regex(@"\bGETUTCDATE\s*\(\s*\)", Options), m => "UTC_TIMESTAMP()");
            sql = Outside(sql, new Regex(@"(\bAS\s+)N?VARCHAR\s*\(\s*MAX\s*\)", Options), m => m.Groups[1].Value + "CHAR");
            sql = Outside(sql, new Regex(@"(\bAS\s+)NVARCHAR\b", Options), m => m.Groups[1].Value + "VARCHAR");
            sql = Outside(sql, new Regex(@"(\bAS\s+)VARCHAR\b(?!\s*\()", Options), m => m.Groups[1].Value + "CHAR");
            // CAST(x AS BIT) keeps the number here: SQL Server's CAST(5 AS BIT) gives 1, while
            // this rewrite to UNSIGNED gives 5.
            sql = Outside(sql, new Regex(@"(\bAS\s+)BIT\b", Options), m => m.Groups[1].Value + "UNSIGNED");

            // A two-argument ISNULL only; ISNULL(a) is MariaDB's own test for NULL.
            sql = Calls(sql, IsNull, a => a.Count == 2 ? "IFNULL(" + a[0] + "," + a[1] + ")" : null);
            sql = Calls(sql, new Regex(@"\bLEN(?=\s*\()", Options), a => "CHAR_LENGTH(RTRIM(" + a[0] + "))");
            sql = Calls(sql, new Regex(@"\bDATEADD(?=\s*\()", Options), a => a.Count == 3 && DateParts.ContainsKey(a[0].Trim())
                ? "TIMESTAMPADD(" + DateParts[a[0].Trim()] + "," + a[1] + "," + Date(a[2]) + ")" : null);
            // For every part but DAY, TIMESTAMPDIFF counts whole units elapsed, while SQL Server's
            // DATEDIFF counts boundaries crossed. So two times a minute apart on either side of
            // the hour give 1 from DATEDIFF(HOUR, ..) in SQL Server and 0 here.
            sql = Calls(sql, new Regex(@"\bDATEDIFF(?=\s*\()", Options), a => a.Count == 3 && DateParts.ContainsKey(a[0].Trim())
                ? (DateParts[a[0].Trim()] == "DAY" ? "DATEDIFF(" + Date(a[2]) + "," + Date(a[1]) + ")"
                    : "TIMESTAMPDIFF(" + DateParts[a[0].Trim()] + "," + Date(a[1]) + "," + Date(a[2]) + ")") : null);
            sql = Calls(sql, new Regex(@"\bCONVERT(?=\s*\()", Options), Convert);
            // SQL Server's FOR XML PATH('') writes &, < and > in the joined text as XML entities,
            // while GROUP_CONCAT leaves them as they are.
            sql = ForXmlPath(sql);
            // SQL Server's STUFF gives NULL when the start is zero, negative or past the first
            // string's length, while MariaDB's INSERT returns that string unchanged.
            sql = Calls(sql, new Regex(@"\bSTUFF(?=\s*\()", Options), a => a.Count == 4 ? "INSERT(" + string.Join(",", a) + ")" : null);
            sql = Concat(sql);

            // T-SQL's LIKE takes a '[' in the pattern written as the class "[[]"; MariaDB's has no classes.
            foreach (Match like in new Regex(@"\bLIKE\s+", Options).Matches(sql).Cast<Match>().Reverse().Where(m => !InLiteral(sql, m.Index)))
            {
                int start = like.Index + like.Length, end = OperandEnd(sql, start);
                sql = sql.Substring(0, start) + "REPLACE(" + sql.Substring(start, end - start).TrimEnd() + ", '[[]', '[')" + sql.Substring(end);
            }
            return sql;
        }

        /// <summary>A backslash in a T-SQL literal is itself; in MariaDB's it escapes the next character, so it is doubled.</summary>
        private static string Backslashes(string sql)
        {
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < sql.Length;)
            {
                int next = Past(sql, i);
                text.Append(sql[i] == '\'' ? sql.Substring(i, next - i).Replace("\\", "\\\\") : sql.Substring(i, next - i));
                i = next;
            }
            return text.ToString();
        }

        /// <summary>T-SQL takes 0 or a day count as a date: day 0 is 1900-01-01.</summary>
        private static string Date(string value)
        {
            string text = value.Trim();
            if (Regex.IsMatch(text, @"^\d+$") || Regex.IsMatch(text, @"^(DATEDIFF|TIMESTAMPDIFF)\s*\(", Options))
            {
                return "TIMESTAMPADD(DAY," + text + ",'1900-01-01')";
            }
            return value;
        }

        /// <summary>CONVERT(type, x[, style]) as CAST(x AS type), style 101 (mm/dd/yyyy) as DATE_FORMAT.</summary>
        private static string Convert(List<string> a)
        {
            if (a.Count < 2)
            {
                return null;
            }
            string type = a[0].Trim().ToUpperInvariant();
            bool text = type.StartsWith("VARCHAR") || type.StartsWith("NVARCHAR") || type.StartsWith("CHAR") || type.StartsWith("NCHAR");
            if (a.Count == 3 && a[2].Trim() == "101" && text)
            {
                return "DATE_FORMAT(" + a[1] + ",'%m/%d/%Y')";
            }
            // SQL Server reads a text date by the style given or the session's date format, while
            // this tries mm/dd/yyyy first whatever the style. So CONVERT(DATETIME, x, 103) takes
            // the day as the month wherever both fit.
            if (type == "DATETIME" || type == "DATE")
            {
                // A text date as T-SQL reads it (mm/dd/yyyy first), else MariaDB's own.
                return "COALESCE(STR_TO_DATE(" + a[1] + ",'%m/%d/%Y'),CAST(" + a[1] + " AS " + type + "))";
            }
            // A style other than 101 on a text type is dropped here, so CONVERT(VARCHAR, d, 103)
            // gives MariaDB's default date text rather than SQL Server's dd/mm/yyyy.
            string cast = text ? Regex.Replace(type, @"^N?VARCHAR|^NCHAR", "CHAR") : type == "INT" || type == "BIGINT" || type == "SMALLINT" ? "SIGNED" : type == "BIT" ? "UNSIGNED" : a[0].Trim();
            return "CAST(" + a[1] + " AS " + cast + ")";
        }

        /// <summary>(SELECT x FROM .. [ORDER BY ..] FOR XML PATH('')) as (SELECT GROUP_CONCAT(x [ORDER BY ..] SEPARATOR '') FROM ..).</summary>
        private static string ForXmlPath(string sql)
        {
            var forXml = new Regex(@"\s*\bFOR\s+XML\s+PATH\s*\(\s*''\s*\)\s*(?=\))", Options);
            foreach (Match match in forXml.Matches(sql).Cast<Match>().Reverse().Where(m => !InLiteral(sql, m.Index)))
            {
                int open = Open(sql, match.Index);
                string inner = sql.Substring(open + 1, match.Index - open - 1);
                List<Match> words = Words(inner);
                Match select = words.FirstOrDefault(w => w.Value.Equals("SELECT", StringComparison.OrdinalIgnoreCase));
                Match from = words.FirstOrDefault(w => w.Value.Equals("FROM", StringComparison.OrdinalIgnoreCase));
                Match order = words.LastOrDefault(w => w.Value.Equals("ORDER", StringComparison.OrdinalIgnoreCase));
                if (select == null || from == null)
                {
                    continue;
                }
                int end = order != null && order.Index > from.Index ? order.Index : inner.Length;
                string orderBy = end < inner.Length ? " " + inner.Substring(end).Trim() : string.Empty;
                inner = "SELECT GROUP_CONCAT(" + inner.Substring(select.Index + 6, from.Index - select.Index - 6).Trim() + orderBy + " SEPARATOR '') "
                    + inner.Substring(from.Index, end - from.Index);
                sql = sql.Substring(0, open + 1) + inner + sql.Substring(match.Index + match.Length);
            }
            return sql;
        }

        /// <summary>
        /// Each chain a + b + .. with a string literal among its operands as CONCAT(a, b, ..), in each
        /// parenthesised group first; CONCAT gives NULL for a NULL operand, as T-SQL's + does.
        /// </summary>
        private static string Concat(string sql)
        {
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < sql.Length;)
            {
                if (sql[i] == '(')
                {
                    int close = Close(sql, i);
                    text.Append('(').Append(Concat(sql.Substring(i + 1, Math.Max(0, close - i - 1)))).Append(close < sql.Length ? ")" : string.Empty);
                    i = close + 1;
                }
                else
                {
                    int next = Past(sql, i);
                    text.Append(sql, i, next - i);
                    i = next;
                }
            }
            sql = text.ToString();

            for (int i = 0; i < sql.Length;)
            {
                if (sql[i] == '(')
                {
                    i = Close(sql, i) + 1;
                    continue;
                }
                if (sql[i] != '+' || i + 1 < sql.Length && sql[i + 1] == '=')
                {
                    i = Past(sql, i);
                    continue;
                }
                int start = OperandStart(sql, i);
                var operands = new List<string> { sql.Substring(start, i - start).Trim() };
                int end = i;
                while (end < sql.Length && sql[end] == '+')
                {
                    int after = OperandEnd(sql, end + 1);
                    operands.Add(sql.Substring(end + 1, after - end - 1).Trim());
                    end = after;
                    while (end < sql.Length && char.IsWhiteSpace(sql[end]))
                    {
                        end++;
                    }
                }
                // Only a chain with a literal becomes CONCAT. A plain a + b of two string columns
                // stays +, which MariaDB takes as numeric addition, while SQL Server joins the
                // strings.
                if (operands.Any(o => o.StartsWith("'") || o.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) && operands.All(o => o.Length > 0))
                {
                    string concat = "CONCAT(" + string.Join(", ", operands) + ") ";
                    sql = sql.Substring(0, start) + concat + sql.Substring(end);
                    i = start + concat.Length;
                }
                else
                {
                    i = end;
                }
            }
            return sql;
        }

        private static int OperandStart(string sql, int plus)
        {
            int i = plus - 1;
            while (i >= 0 && char.IsWhiteSpace(sql[i]))
            {
                i--;
            }
            if (i >= 0 && sql[i] == '\'')
            {
                for (i--; i >= 0; i--)
                {
                    if (sql[i] == '\'' && (i == 0 || sql[i - 1] != '\''))
                    {
                        break;
                    }
                    if (sql[i] == '\'')
                    {
                        i--;
                    }
                }
                return i > 0 && char.ToUpperInvariant(sql[i - 1]) == 'N' && (i < 2 || !IsWordPart(sql[i - 2])) ? i - 1 : Math.Max(i, 0);
            }
            if (i >= 0 && sql[i] == ')')
            {
                i = Open(sql, i) - 1;
            }
            while (i >= 0 && (IsWordPart(sql[i]) || sql[i] == '[' || sql[i] == ']' || sql[i] == '`'))
            {
                i--;
            }
            return i + 1;
        }

        private static int OperandEnd(string sql, int start)
        {
            int i = start;
            while (i < sql.Length && char.IsWhiteSpace(sql[i]))
            {
                i++;
            }
            if (i < sql.Length && (sql[i] == 'N' || sql[i] == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'')
            {
                i++;
            }
            if (i < sql.Length && sql[i] == '\'')
            {
                return Past(sql, i);
            }
            while (i < sql.Length && (IsWordPart(sql[i]) || sql[i] == '[' || sql[i] == '`'))
            {
                i = Past(sql, i);
            }
            if (i < sql.Length && sql[i] == '(')
            {
                i = Close(sql, i) + 1;
            }
            return Math.Min(i, sql.Length);
        }

        #endregion

        #region Statements

        /// <summary>The batch cut into statements: at each ';' and each word that starts a statement, outside parentheses and CASE.</summary>
        private static List<string> Split(string sql)
        {
            var statements = new List<string>();
            int start = 0, cases = 0;
            string first = null, previous = null;
            bool joined = false;
            int depth = 0;
            for (int i = 0; i < sql.Length;)
            {
                char c = sql[i];
                if (c == '(' || c == ')')
                {
                    depth += c == '(' ? 1 : -1;
                    i++;
                    continue;
                }
                if (depth == 0 && c == ';')
                {
                    Cut(sql, start, i, statements);
                    start = i + 1;
                    first = previous = null;
                    i++;
                    continue;
                }
                if (depth != 0 || !char.IsLetter(c) || i > 0 && IsWordPart(sql[i - 1]))
                {
                    i = Past(sql, i);
                    continue;
                }
                string word = Word.Match(sql, i).Value;
                string upper = word.ToUpperInvariant();
                if (upper == "CASE")
                {
                    cases++;
                }
                else if (upper == "END" && cases > 0)
                {
                    cases--;
                }
                else if (cases == 0 && StatementStart.Contains(upper)
                    && !(upper == "SELECT" && (previous == "UNION" || previous == "ALL" || previous == "EXCEPT" || previous == "INTERSECT" || first == "INSERT" && !joined))
                    && !(upper == "SET" && first == "UPDATE" && !joined))
                {
                    if (sql.Substring(start, i - start).Trim().Length > 0)
                    {
                        Cut(sql, start, i, statements);
                        start = i;
                    }
                    first = upper;
                    joined = false;
                }
                else if ((upper == "SELECT" || upper == "VALUES") && first == "INSERT" || upper == "SET" && first == "UPDATE")
                {
                    joined = true;
                }
                previous = upper;
                i += word.Length;
            }
            Cut(sql, start, sql.Length, statements);
            return statements;
        }

        private static void Cut(string sql, int start, int end, List<string> statements)
        {
            string statement = sql.Substring(start, end - start).Trim();
            if (statement.Length > 0)
            {
                statements.Add(statement);
            }
        }

        /// <summary>T-SQL may assign a parameter; MariaDB cannot, so the batch works on a user variable holding its value.</summary>
        private static void AssignedParameters(List<string> statements)
        {
            var declared = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var declare = new Regex(@"^DECLARE\s", Options);
            var set = new Regex(@"^SET\s+(@\w+)\s*=", Options);
            foreach (string statement in statements.Where(s => declare.IsMatch(s)))
            {
                foreach (string item in Arguments(statement.Substring(7)))
                {
                    declared.Add(Regex.Match(item, @"@\w+").Value);
                }
            }
            List<string> assigned = statements.Select(s => set.Match(s)).Where(m => m.Success && !declared.Contains(m.Groups[1].Value))
                .Select(m => m.Groups[1].Value).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            foreach (string parameter in assigned)
            {
                var name = new Regex(Regex.Escape(parameter) + @"\b", Options);
                for (int i = 0; i < statements.Count; i++)
                {
                    statements[i] = Outside(statements[i], name, m => parameter + "_");
                }
                statements.Insert(0, "SET " + parameter + "_ = " + parameter);
            }
        }

        /// <summary>Writes one statement, or an IF with its block, as MariaDB's.</summary>
        private static void Emit(List<string> statements, ref int i, List<string> output, Batch batch)
        {
            string statement = statements[i];
            if (!FirstWord(statement).Equals("IF", StringComparison.OrdinalIgnoreCase))
            {
                Statement(statement, output, batch);
                i++;
                return;
            }
            var text = new System.Text.StringBuilder(statement + " THEN ");
            i++;
            Block(statements, ref i, text, batch);
            if (i < statements.Count && statements[i].Equals("ELSE", StringComparison.OrdinalIgnoreCase))
            {
                i++;
                text.Append(" ELSE ");
                Block(statements, ref i, text, batch);
            }
            output.Add(text.Append(" END IF").ToString());
        }

        private static void Block(List<string> statements, ref int i, System.Text.StringBuilder text, Batch batch)
        {
            var body = new List<string>();
            if (i < statements.Count && statements[i].Equals("BEGIN", StringComparison.OrdinalIgnoreCase))
            {
                for (i++; i < statements.Count && !statements[i].Equals("END", StringComparison.OrdinalIgnoreCase);)
                {
                    Emit(statements, ref i, body, batch);
                }
                i++;
            }
            else if (i < statements.Count)
            {
                Emit(statements, ref i, body, batch);
            }
            text.Append(string.Join("; ", body)).Append(';');
        }

        private static void Statement(string statement, List<string> output, Batch batch)
        {
            string first = FirstWord(statement).ToUpperInvariant();
            Match rowCount = Regex.Match(statement, @"^SET\s+ROWCOUNT\s+(\d+)$", Options);
            if (rowCount.Success)
            {
                // Here SET ROWCOUNT lasts only for the rest of this batch and caps only selects.
                // In SQL Server it holds for the connection until SET ROWCOUNT 0, and it also
                // limits INSERT, UPDATE and DELETE.
                batch.RowCount = int.Parse(rowCount.Groups[1].Value);
                return;
            }
            if (first == "DECLARE")
            {
                output.Add("SET " + string.Join(", ", Arguments(statement.Substring(7)).Select(item =>
                {
                    Match m = Regex.Match(item, @"^\s*(@\w+)[^=]*(?:=(.*))?$", Options | RegexOptions.Singleline);
                    return m.Groups[1].Value + " = " + (m.Groups[2].Success ? m.Groups[2].Value.Trim() : "NULL");
                })));
                return;
            }

            statement = TableFunctions(statement, output, batch);
            statement = Regex.Replace(statement, @"@@ROWCOUNT\b", batch.LastWasSelect ? "FOUND_ROWS()" : "ROW_COUNT()", Options);
            statement = TopLimit(statement);
            statement = UnionOrderBy(statement);

            List<Match> words = Words(statement);
            Func<string, Match> word = w => words.FirstOrDefault(m => m.Value.Equals(w, StringComparison.OrdinalIgnoreCase));
            bool select = first == "SELECT";
            if (select && word("INTO") != null)
            {
                Match into = word("INTO");
                Match name = new Regex(@"\G\s+(\S+)").Match(statement, into.Index + 4);
                statement = "CREATE OR REPLACE TEMPORARY TABLE " + name.Groups[1].Value + " AS "
                    + statement.Substring(0, into.Index) + statement.Substring(name.Index + name.Length);
                words = Words(statement);
            }
            else if (first == "CREATE" || first == "DROP")
            {
                statement = Regex.Replace(statement, @"^CREATE\s+TABLE\s+(?=`#)", "CREATE OR REPLACE TEMPORARY TABLE ", Options);
                statement = Regex.Replace(statement, @"^DROP\s+TABLE\s+(?=`#)", "DROP TEMPORARY TABLE ", Options);
            }
            else if (first == "UPDATE" || first == "DELETE" || first == "INSERT")
            {
                statement = MultiTable(statement, first, words, output);
            }
            if (select && batch.RowCount > 0 && !words.Any(m => m.Value.Equals("LIMIT", StringComparison.OrdinalIgnoreCase)))
            {
                statement += " LIMIT " + batch.RowCount;
            }
            batch.LastWasSelect = select && !statement.StartsWith("CREATE", StringComparison.OrdinalIgnoreCase);
            output.Add(statement);
        }

        /// <summary>
        /// UPDATE t SET .. [OUTPUT c INTO #T] FROM .. [WHERE ..] as UPDATE .. SET .. [WHERE ..] over the FROM's tables
        /// (t joined when the FROM does not name it), DELETE [FROM] t .. FROM .. as DELETE t FROM ..; the OUTPUT rows
        /// (inserted./deleted. as t's own) are selected into #T first by the same FROM and WHERE. INSERT INTO t (cols)
        /// OUTPUT inserted.c INTO #T SELECT .. puts the select's column for c into #T first.
        /// </summary>
        private static string MultiTable(string statement, string first, List<Match> words, List<string> output)
        {
            Func<string, Match> word = w => words.FirstOrDefault(m => m.Value.Equals(w, StringComparison.OrdinalIgnoreCase));
            Match outputWord = word("OUTPUT");
            if (first == "INSERT")
            {
                Match select = word("SELECT");
                if (outputWord == null || select == null)
                {
                    return statement;
                }
                string columns = Regex.Match(statement.Substring(0, outputWord.Index), @"\(([^)]*)\)").Groups[1].Value;
                Match outputInto = Regex.Match(statement.Substring(outputWord.Index + 6, select.Index - outputWord.Index - 6), @"^\s*(.*?)\s+INTO\s+(\S+)", Options | RegexOptions.Singleline);
                string selectText = statement.Substring(select.Index + 6);
                Match selectFrom = Words(selectText).First(m => m.Value.Equals("FROM", StringComparison.OrdinalIgnoreCase));
                List<string> selected = Arguments(selectText.Substring(0, selectFrom.Index));
                List<string> names = columns.Split(',').Select(c => c.Trim().Trim('[', ']')).ToList();
                string kept = string.Join(", ", Arguments(outputInto.Groups[1].Value).Select(c => selected[names.FindIndex(n =>
                    n.Equals(Regex.Replace(c.Trim(), @"^inserted\.", string.Empty, Options).Trim('[', ']'), StringComparison.OrdinalIgnoreCase))]));
                output.Add("INSERT INTO " + outputInto.Groups[2].Value + " SELECT " + kept + " " + selectText.Substring(selectFrom.Index));
                return statement.Substring(0, outputWord.Index) + statement.Substring(select.Index);
            }

            Match set = word("SET");
            Match from;
            int targetStart, targetEnd;
            if (first == "UPDATE")
            {
                targetStart = 6;
                targetEnd = set.Index;
                from = words.FirstOrDefault(m => m.Index > set.Index && m.Value.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                bool fromWord = words.Count > 1 && words[1].Value.Equals("FROM", StringComparison.OrdinalIgnoreCase);
                targetStart = fromWord ? words[1].Index + 4 : 6;
                Match next = words.Skip(fromWord ? 2 : 1).FirstOrDefault(m => Regex.IsMatch(m.Value, "^(OUTPUT|FROM|WHERE)$", Options));
                targetEnd = next != null ? next.Index : statement.Length;
                from = words.FirstOrDefault(m => m.Index >= targetEnd && m.Value.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            }
            if (from == null && outputWord == null)
            {
                return statement;
            }
            string target = statement.Substring(targetStart, targetEnd - targetStart).Trim();
            Match where = words.FirstOrDefault(m => m.Value.Equals("WHERE", StringComparison.OrdinalIgnoreCase) && m.Index > (from ?? outputWord).Index);
            string filter = where != null ? " " + statement.Substring(where.Index) : string.Empty;
            int fromEnd = where != null ? where.Index : statement.Length;
            string tables = from != null ? statement.Substring(from.Index + 4, fromEnd - from.Index - 4).Trim() : target;
            if (!Regex.IsMatch(Bare(tables), @"(?<![\w.])" + Regex.Escape(Bare(target)) + @"\b", Options))
            {
                tables += " CROSS JOIN " + target;
            }
            if (outputWord != null)
            {
                int outputEnd = from != null && from.Index > outputWord.Index ? from.Index : where != null ? where.Index : statement.Length;
                Match outputInto = Regex.Match(statement.Substring(outputWord.Index + 6, outputEnd - outputWord.Index - 6), @"^\s*(.*?)\s+INTO\s+(\S+)", Options | RegexOptions.Singleline);
                // The OUTPUT rows are selected before the UPDATE runs, so inserted.c gives the old
                // value here, while SQL Server's inserted holds the updated one.
                string columns = Regex.Replace(outputInto.Groups[1].Value, @"\b(?:inserted|deleted)\.", target + ".", Options);
                output.Add("INSERT INTO " + outputInto.Groups[2].Value + " SELECT " + columns + " FROM " + tables + filter);
            }
            if (first == "DELETE")
            {
                return "DELETE " + target + " FROM " + tables + filter;
            }
            int setEnd = outputWord != null ? outputWord.Index : from != null ? from.Index : where != null ? where.Index : statement.Length;
            return "UPDATE " + tables + " SET " + statement.Substring(set.Index + 3, setEnd - set.Index - 3).Trim() + filter;
        }

        /// <summary>
        /// fn(args) after FROM, JOIN or APPLY: CALL fn(args) fills a temporary table fn, which is copied for this
        /// use (a statement may call fn twice); OUTER APPLY is a LEFT JOIN .. ON 1 = 1, CROSS APPLY a JOIN.
        /// </summary>
        private static string TableFunctions(string statement, List<string> output, Batch batch)
        {
            foreach (Match match in TableFunction.Matches(statement).Cast<Match>().Reverse().Where(m => !InLiteral(statement, m.Index)))
            {
                int open = statement.IndexOf('(', match.Groups[2].Index + match.Groups[2].Length);
                int close = Close(statement, open);
                Match alias = Alias.Match(statement, close + 1);
                int end = alias.Success ? alias.Index + alias.Length : close + 1;
                // What T-SQL refuses after the function (e.g. "fn(..) A = A.Value") stays, for MariaDB to refuse too.
                if (!FollowsTable.IsMatch(statement.Substring(end)))
                {
                    continue;
                }
                string copy = "`fx_" + ++batch.Functions + "`";
                string function = match.Groups[2].Value.Replace("[", string.Empty).Replace("]", string.Empty).Replace(" ", string.Empty);
                output.Add("CALL " + function + statement.Substring(open, close - open + 1));
                output.Add("CREATE OR REPLACE TEMPORARY TABLE " + copy + " AS SELECT * FROM " + function);
                string keyword = match.Groups[1].Value.ToUpperInvariant();
                string table = copy + (alias.Success ? " " + alias.Groups[1].Value : string.Empty);
                string replaced = keyword.StartsWith("OUTER") ? "LEFT JOIN " + table + " ON 1 = 1"
                    : keyword.StartsWith("CROSS") ? "JOIN " + table + " ON 1 = 1" : keyword + " " + table;
                statement = statement.Substring(0, match.Index) + replaced + statement.Substring(end);
            }
            return statement;
        }

        /// <summary>The ORDER BY of a UNION with its columns' table names left off (MariaDB takes none there).</summary>
        private static string UnionOrderBy(string statement)
        {
            List<Match> words = Words(statement);
            Match union = words.LastOrDefault(m => m.Value.Equals("UNION", StringComparison.OrdinalIgnoreCase));
            Match order = union == null ? null : words.FirstOrDefault(m => m.Index > union.Index && m.Value.Equals("ORDER", StringComparison.OrdinalIgnoreCase));
            if (order == null)
            {
                return statement;
            }
            Match limit = words.FirstOrDefault(m => m.Index > order.Index && m.Value.Equals("LIMIT", StringComparison.OrdinalIgnoreCase));
            int end = limit != null ? limit.Index : statement.Length;
            return statement.Substring(0, order.Index) + Regex.Replace(statement.Substring(order.Index, end - order.Index), @"(?:[\w\[\]`#]+\s*\.\s*)+(?=[\w\[`])", string.Empty)
                + statement.Substring(end);
        }

        /// <summary>SELECT [DISTINCT] TOP n|TOP (n) as the same select with LIMIT n at its end; last first, so inner selects go first.</summary>
        private static string TopLimit(string sql)
        {
            foreach (Match match in Top.Matches(sql).Cast<Match>().Reverse().Where(m => !InLiteral(sql, m.Index)))
            {
                Group top = match.Groups[1];
                int end = End(sql, top.Index + top.Length);
                if (end >= 0)
                {
                    string limit = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value;
                    sql = sql.Substring(0, top.Index) + sql.Substring(top.Index + top.Length, end - top.Index - top.Length).TrimEnd()
                        + " LIMIT " + limit + sql.Substring(end);
                }
            }
            return sql;
        }

        #endregion

        #region Scanning

        /// <summary>Each match of <paramref name="pattern"/> outside literals replaced, last first.</summary>
        private static string Outside(string sql, Regex pattern, Func<Match, string> replace)
        {
            foreach (Match match in pattern.Matches(sql).Cast<Match>().Reverse().Where(m => !InLiteral(sql, m.Index)))
            {
                sql = sql.Substring(0, match.Index) + replace(match) + sql.Substring(match.Index + match.Length);
            }
            return sql;
        }

        /// <summary>Each call name(args) replaced by what <paramref name="replace"/> makes of its arguments (null leaves it), last first.</summary>
        private static string Calls(string sql, Regex name, Func<List<string>, string> replace)
        {
            foreach (Match match in name.Matches(sql).Cast<Match>().Reverse().Where(m => !InLiteral(sql, m.Index)))
            {
                int open = sql.IndexOf('(', match.Index + match.Length);
                int close = Close(sql, open);
                if (close >= sql.Length)
                {
                    continue;
                }
                string call = replace(Arguments(sql.Substring(open + 1, close - open - 1)));
                if (call != null)
                {
                    sql = sql.Substring(0, match.Index) + call + sql.Substring(close + 1);
                }
            }
            return sql;
        }

        /// <summary>The text split at its commas outside literals and parentheses.</summary>
        private static List<string> Arguments(string text)
        {
            var result = new List<string>();
            int start = 0, depth = 0;
            for (int i = 0; i < text.Length;)
            {
                char c = text[i];
                if (c == '(' || c == ')')
                {
                    depth += c == '(' ? 1 : -1;
                }
                else if (c == ',' && depth == 0)
                {
                    result.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
                i = Past(text, i);
            }
            result.Add(text.Substring(start));
            return result;
        }

        /// <summary>The words outside literals and parentheses.</summary>
        private static List<Match> Words(string sql)
        {
            var result = new List<Match>();
            int depth = 0;
            for (int i = 0; i < sql.Length;)
            {
                char c = sql[i];
                if (c == '(' || c == ')')
                {
                    depth += c == '(' ? 1 : -1;
                    i++;
                }
                else if (depth == 0 && char.IsLetter(c) && (i == 0 || !IsWordPart(sql[i - 1])))
                {
                    Match word = Word.Match(sql, i);
                    result.Add(word);
                    i += word.Length;
                }
                else
                {
                    i = Past(sql, i);
                }
            }
            return result;
        }

        private static string FirstWord(string statement)
        {
            return Word.Match(statement, 0).Value;
        }

        private static string Bare(string name)
        {
            return Regex.Replace(name, @"[\[\]`]", string.Empty);
        }

        /// <summary>The index after a literal or quoted name that starts at <paramref name="i"/>, else i + 1.</summary>
        private static int Past(string sql, int i)
        {
            char c = sql[i];
            if (c != '\'' && c != '"' && c != '[' && c != '`')
            {
                return i + 1;
            }
            char close = c == '[' ? ']' : c;
            for (int j = i + 1; j < sql.Length; j++)
            {
                if (sql[j] == close)
                {
                    if (close == '\'' && j + 1 < sql.Length && sql[j + 1] == '\'')
                    {
                        j++;
                        continue;
                    }
                    return j + 1;
                }
            }
            return sql.Length;
        }

        /// <summary>The index of the ')' that closes the '(' at <paramref name="open"/>; the text's length if none.</summary>
        private static int Close(string sql, int open)
        {
            int depth = 0;
            for (int i = open; i < sql.Length;)
            {
                if (sql[i] == '(')
                {
                    depth++;
                }
                else if (sql[i] == ')' && --depth == 0)
                {
                    return i;
                }
                i = Past(sql, i);
            }
            return sql.Length;
        }

        /// <summary>The index of the '(' that opens the group around <paramref name="index"/>.</summary>
        private static int Open(string sql, int index)
        {
            int depth = 0;
            for (int i = index; i >= 0; i--)
            {
                if (sql[i] == ')' && i != index)
                {
                    depth++;
                }
                else if (sql[i] == ')')
                {
                    continue;
                }
                else if (sql[i] == '(' && depth-- == 0)
                {
                    return i;
                }
                else if (sql[i] == '\'' && InLiteral(sql, i))
                {
                    i = sql.LastIndexOf('\'', i - 1);
                }
            }
            return 0;
        }

        /// <summary>
        /// From <paramref name="start"/> on, outside literals and inner parentheses: the index of the first ';',
        /// or of the ')' that closes the group around <paramref name="start"/>; the text's length if none; -1 at a
        /// word that starts another statement or select first (there the end cannot be told for sure).
        /// </summary>
        private static int End(string sql, int start)
        {
            int depth = 0;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[' || c == '`')
                {
                    i = Past(sql, i) - 1;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && depth-- == 0 || depth == 0 && c == ';')
                {
                    return i;
                }
                else if (depth == 0 && char.IsLetter(c) && !IsWordPart(sql[i - 1]) && StatementWord.IsMatch(sql, i))
                {
                    return -1;
                }
            }
            return sql.Length;
        }

        private static bool IsWordPart(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '.';
        }

        private static bool InLiteral(string sql, int index)
        {
            int quotes = 0;
            for (int i = 0; i < index; i++)
            {
                if (sql[i] == '\'')
                {
                    quotes++;
                }
            }
            return quotes % 2 == 1;
        }

        #endregion
    }
}
