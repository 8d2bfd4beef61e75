// Part of the SQL Server stand-in: turns the T-SQL that this site sends (LINQ to SQL's Sql2008
// dialect and the schema file) into SQLite statements.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class SqlTranslator
    {
        private static readonly Regex StatementStart = new Regex(@"^(SELECT|INSERT|UPDATE|DELETE|CREATE)\b", RegexOptions.IgnoreCase);
        private static readonly Regex SetOperator = new Regex(@"\b(UNION|ALL|EXCEPT|INTERSECT)\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"\bTOP\s*(?:\(\s*([^()]+?)\s*\)|(\d+))", RegexOptions.IgnoreCase);
        private static readonly Regex Convert = new Regex(@"\bCONVERT\s*\(", RegexOptions.IgnoreCase);

        private static readonly string[,] Replacements =
        {
            { @"\[dbo\]\.", "" },
            { @"(?<![\w'])N'", "'" },
            { @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()" },
            { @"\bDATALENGTH\s*\(", "length(" },
            { @"\bLEN\s*\(", "length(" },
        };

        private static readonly string[,] DataDefinitionTypes =
        {
            { @"\bINT\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+NOT\s+NULL\s+PRIMARY\s+KEY\b", "INTEGER PRIMARY KEY AUTOINCREMENT" },
            { @"\bUNIQUEIDENTIFIER\b", TdsTypes.Guid },
            { @"\bNVARCHAR\s*\(\s*(\d+|MAX)\s*\)", TdsTypes.NVarChar },
            { @"\bVARBINARY\s*\(\s*(\d+|MAX)\s*\)", TdsTypes.VarBinary },
            { @"\bDATETIME\b", TdsTypes.DateTime },
            { @"\bBIT\b", TdsTypes.Bit },
            { @"\bINT\b", TdsTypes.Int },
        };

        /// <summary>The SQLite statements of a T-SQL batch; SET statements are left out.</summary>
        public static List<string> Translate(string batch)
        {
            List<string> statements = new List<string>();
            foreach (string statement in Split(WithoutComments(batch)))
            {
                string sql = statement.Trim();
                // SET statements such as SET NOCOUNT ON are dropped, so session options that SQL
                // Server would apply have no effect here.
                if (sql.Length == 0 || Regex.IsMatch(sql, @"^SET\b", RegexOptions.IgnoreCase))
                {
                    continue;
                }
                for (int i = 0; i < Replacements.GetLength(0); i++)
                {
                    sql = ReplaceOutsideStrings(sql, new Regex(Replacements[i, 0], RegexOptions.IgnoreCase), Replacements[i, 1]);
                }
                if (Regex.IsMatch(sql, @"^CREATE\b", RegexOptions.IgnoreCase))
                {
                    for (int i = 0; i < DataDefinitionTypes.GetLength(0); i++)
                    {
                        sql = ReplaceOutsideStrings(sql, new Regex(DataDefinitionTypes[i, 0], RegexOptions.IgnoreCase), DataDefinitionTypes[i, 1]);
                    }
                }
                sql = RewriteConverts(sql);
                sql = RewriteTops(sql);
                statements.Add(sql);
            }
            return statements;
        }

        /// <summary>
        /// Splits at ';', at GO lines, and where a line at the outer level starts a new statement
        /// (LINQ to SQL puts the SCOPE_IDENTITY select on its own line after the INSERT).
        /// </summary>
        private static IEnumerable<string> Split(string batch)
        {
            StringBuilder current = new StringBuilder();
            int depth = 0;
            bool inString = false;
            bool lineStart = true;
            for (int i = 0; i < batch.Length; i++)
            {
                char c = batch[i];
                if (!inString && depth == 0 && lineStart && !char.IsWhiteSpace(c))
                {
                    string rest = batch.Substring(i);
                    Match go = Regex.Match(rest, @"^GO[ \t]*(\r?\n|$)", RegexOptions.IgnoreCase);
                    if (go.Success)
                    {
                        yield return current.ToString();
                        current.Length = 0;
                        i += go.Length - 1;
                        continue;
                    }
                    if (StatementStart.IsMatch(rest) && current.ToString().Trim().Length > 0 && !SetOperator.IsMatch(current.ToString().TrimEnd()))
                    {
                        yield return current.ToString();
                        current.Length = 0;
                    }
                }
                if (!inString && depth == 0 && c == ';')
                {
                    yield return current.ToString();
                    current.Length = 0;
                    lineStart = false;
                    continue;
                }
                if (c == '\'')
                {
                    inString = !inString;
                }
                else if (!inString && c == '(')
                {
                    depth++;
                }
                else if (!inString && c == ')')
                {
                    depth--;
                }
                if (c == '\n')
                {
                    lineStart = true;
                }
                else if (!char.IsWhiteSpace(c))
                {
                    lineStart = false;
                }
                current.Append(c);
            }
            yield return current.ToString();
        }

        private static string WithoutComments(string batch)
        {
            StringBuilder result = new StringBuilder();
            bool inString = false;
            for (int i = 0; i < batch.Length; i++)
            {
                if (!inString && batch[i] == '-' && i + 1 < batch.Length && batch[i + 1] == '-')
                {
                    while (i < batch.Length && batch[i] != '\n')
                    {
                        i++;
                    }
                }
                if (i < batch.Length)
                {
                    inString ^= batch[i] == '\'';
                    result.Append(batch[i]);
                }
            }
            return result.ToString();
        }

        /// <summary>The text with the contents of string literals blanked out, same length.</summary>
        private static string Mask(string sql)
        {
            StringBuilder masked = new StringBuilder(sql);
            bool inString = false;
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] == '\'')
                {
                    inString = !inString;
                }
                else if (inString)
                {
                    masked[i] = '_';
                }
            }
            return masked.ToString();
        }

        private static string ReplaceOutsideStrings(string sql, Regex pattern, string replacement)
        {
            MatchCollection matches = pattern.Matches(Mask(sql));
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                sql = sql.Substring(0, matches[i].Index) + replacement + sql.Substring(matches[i].Index + matches[i].Length);
            }
            return sql;
        }

        /// <summary>Index of the ')' that closes the level open at start, or the text's length.</summary>
        private static int EndOfLevel(string masked, int start)
        {
            int depth = 0;
            for (int i = start; i < masked.Length; i++)
            {
                if (masked[i] == '(')
                {
                    depth++;
                }
                else if (masked[i] == ')')
                {
                    if (depth == 0)
                    {
                        return i;
                    }
                    depth--;
                }
            }
            return masked.Length;
        }

        /// <summary>CONVERT(type, expression) becomes CAST(expression AS type), innermost first.</summary>
        private static string RewriteConverts(string sql)
        {
            while (true)
            {
                string masked = Mask(sql);
                MatchCollection matches = Convert.Matches(masked);
                if (matches.Count == 0)
                {
                    return sql;
                }
                Match match = matches[matches.Count - 1];
                int open = match.Index + match.Length;
                int close = EndOfLevel(masked, open);
                int comma = open;
                for (int depth = 0; comma < close && !(depth == 0 && masked[comma] == ','); comma++)
                {
                    depth += masked[comma] == '(' ? 1 : masked[comma] == ')' ? -1 : 0;
                }
                string type = sql.Substring(open, comma - open).Trim();
                string expression = sql.Substring(comma + 1, close - comma - 1).Trim();
                sql = sql.Substring(0, match.Index) + "CAST(" + expression + " AS " + CastType(type) + ")" + sql.Substring(close + 1);
            }
        }

        private static string CastType(string type)
        {
            string name = Regex.Replace(type, @"\s*\(.*$", "").ToUpperInvariant();
            switch (name)
            {
                case "INT":
                case "BIGINT":
                case "SMALLINT":
                case "TINYINT":
                case "BIT":
                    return "INTEGER";
                case "FLOAT":
                case "REAL":
                case "DECIMAL":
                case "NUMERIC":
                    return "REAL";
                case "VARBINARY":
                case "BINARY":
                    return "BLOB";
                case "DATETIME":
                    // A CONVERT to DATETIME is cast to NUMERIC, and any type not listed, such as
                    // DATE or VARCHAR, is cast to TEXT. The result therefore does not carry the
                    // SQL Server type.
                    return "NUMERIC";
                default:
                    return "TEXT";
            }
        }

        /// <summary>TOP (n) goes, and LIMIT n ends the SELECT it belonged to.</summary>
        private static string RewriteTops(string sql)
        {
            while (true)
            {
                string masked = Mask(sql);
                MatchCollection matches = Top.Matches(masked);
                if (matches.Count == 0)
                {
                    return sql;
                }
                Match match = matches[matches.Count - 1];
                string count = match.Groups[1].Success ? sql.Substring(match.Groups[1].Index, match.Groups[1].Length) : match.Groups[2].Value;
                int end = EndOfLevel(masked, match.Index + match.Length);
                sql = sql.Substring(0, match.Index) + sql.Substring(match.Index + match.Length, end - match.Index - match.Length).TrimEnd()
                    + " LIMIT " + count + sql.Substring(end);
            }
        }
    }
}
