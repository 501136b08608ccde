// Part of the MariaDbBridge provider (stands in for System.Data.SqlClient over MySqlConnector):
// the text of an inline (CommandType.Text) command, with two T-SQL forms MariaDB lacks written in
// MariaDB's own: ISNULL(a, b) as IFNULL(a, b), and SELECT [DISTINCT] TOP n|TOP (n) as the same
// select with LIMIT n at its end.
using System.Linq;
using System.Text.RegularExpressions;

namespace MariaDbBridge
{
    internal static class BridgeSql
    {
        private static readonly Regex IsNull = new Regex(@"\bISNULL(?=\s*\()", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"\bSELECT\s+(?:DISTINCT\s+)?(TOP\s*(?:\(\s*(\d+)\s*\)|(\d+)\b)(?!\s*(?:PERCENT|WITH\s+TIES)\b)\s*)", RegexOptions.IgnoreCase);

        /// <summary>Words that start another statement or join another select to this one.</summary>
        private static readonly Regex StatementWord = new Regex(@"\G(?:SELECT|INSERT|UPDATE|DELETE|DROP|DECLARE|SET|IF|CREATE|EXEC|EXECUTE|TRUNCATE|WHILE|PRINT|RETURN|UNION|EXCEPT|INTERSECT)\b", RegexOptions.IgnoreCase);

        public static string Rewrite(string sql)
        {
            // A two-argument ISNULL only; ISNULL(a) is MariaDB's own test for NULL. Same length, so indexes hold.
            foreach (Match match in IsNull.Matches(sql).Cast<Match>().Where(m => !InLiteral(sql, m.Index)))
            {
                int end = End(sql, sql.IndexOf('(', match.Index) + 1, true);
                if (end >= 0 && end < sql.Length && sql[end] == ',')
                {
                    sql = sql.Substring(0, match.Index) + "IFNULL" + sql.Substring(match.Index + match.Length);
                }
            }

            // Last first, so that an inner select is done before the one around it and earlier indexes hold.
            foreach (Match match in Top.Matches(sql).Cast<Match>().Reverse().Where(m => !InLiteral(sql, m.Index)))
            {
                Group top = match.Groups[1];
                int end = End(sql, top.Index + top.Length, false);
                if (end >= 0)
                {
                    string limit = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value;
                    sql = sql.Substring(0, top.Index) + sql.Substring(top.Index + top.Length, end - top.Index - top.Length).TrimEnd()
                        + " LIMIT " + limit + sql.Substring(end);
                }
            }
            return sql;
        }

        /// <summary>
        /// From <paramref name="start"/> on, outside literals and inner parentheses: the index of the first ';',
        /// of the ')' that closes the group around <paramref name="start"/>, or of a ',' when
        /// <paramref name="comma"/>; the text's length if none; -1 at a word that starts another statement or
        /// select first (there the end cannot be told for sure).
        /// </summary>
        private static int End(string sql, int start, bool comma)
        {
            int depth = 0;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    i = sql.IndexOf(c == '[' ? ']' : c, i + 1);
                    if (i < 0)
                    {
                        return -1;
                    }
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && depth-- == 0 || depth == 0 && (c == ';' || comma && c == ','))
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
            return sql.Take(index).Count(c => c == '\'') % 2 == 1;
        }
    }
}
