// Part of the SQL Server stand-in: one catalog (Initial Catalog) kept as SQLite files through
// Mono.Data.Sqlite, <catalog>.db plus one <catalog>.<schema>.db for each CREATE SCHEMA. A new
// catalog runs <catalog>.sql beside this program. Each statement is rewritten from the few T-SQL
// forms that the program sends (IF EXISTS chains, top(n), convert(date,x), delete without from,
// T-SQL column types) before SQLite runs it. In a CREATE TABLE the T-SQL types are written in
// upper case; they are stored as X_<type> so that the reply carries the declared type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Opens one catalog per connection on shared SQLite files, and a static lock serializes Open
    /// and Run across all connections. Run strips comments, settles IF EXISTS chains by querying,
    /// attaches a file for CREATE SCHEMA, translates the rest and returns either a row set or an
    /// affected count. Unlike SQL Server, column types come from the declared X_ names or, for
    /// expressions, from the values returned.
    /// </summary>
    class Catalog : IDisposable
    {
        public static string DataFolder;
        static readonly object sync = new object();
        const RegexOptions Ignore = RegexOptions.IgnoreCase;
        readonly SqliteConnection db;
        readonly string name;

        public class Result
        {
            public List<string> Columns;
            public List<Type> Types;
            public List<object[]> Rows;
            public long Count;
        }

        Catalog(string name)
        {
            this.name = name;
            db = new SqliteConnection("Data Source=" + Path.Combine(DataFolder, name + ".db"));
            db.Open();
            foreach (string file in Directory.GetFiles(DataFolder, name + ".*.db"))
                Attach(Path.GetFileNameWithoutExtension(file).Substring(name.Length + 1));
        }

        public static Catalog Open(string name)
        {
            lock (sync)
            {
                bool isNew = !File.Exists(Path.Combine(DataFolder, name + ".db"));
                Catalog catalog = new Catalog(name);
                string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".sql");
                if (isNew && File.Exists(script))
                {
                    Console.WriteLine("Creating catalog " + name + " from " + script);
                    foreach (string statement in Split(File.ReadAllText(script), ';'))
                        if (Regex.Replace(statement, "--.*", "").Trim() != "")
                            catalog.Run(statement, null);
                }
                return catalog;
            }
        }

        void Attach(string schema)
        {
            using (SqliteCommand command = new SqliteCommand("ATTACH DATABASE @file AS [" + schema + "]", db))
            {
                command.Parameters.AddWithValue("@file", Path.Combine(DataFolder, name + "." + schema + ".db"));
                command.ExecuteNonQuery();
            }
        }

        public Result Run(string sql, Dictionary<string, object> parameters)
        {
            lock (sync)
            {
                sql = Regex.Replace(sql, "--.*", "").Trim().TrimEnd(';');
                while (Regex.IsMatch(sql, @"^if\s+exists\s*\(", Ignore))
                    sql = ChooseBranch(sql, parameters);
                Match schema = Regex.Match(sql, @"^create\s+schema\s+\[?([\w\.]+)\]?$", Ignore);
                if (schema.Success)
                {
                    Attach(schema.Groups[1].Value);
                    return new Result();
                }
                using (SqliteCommand command = Command(Translate(sql), parameters))
                {
                    // Only statements that start with select, or a parenthesis and select, return
                    // rows; SQL Server also returns rows from other forms, such as a WITH query,
                    // which here come back as an affected count.
                    if (!Regex.IsMatch(sql, @"^\(?\s*select\b", Ignore))
                        return new Result { Count = command.ExecuteNonQuery() };
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        Result result = new Result { Columns = new List<string>(), Types = new List<Type>(), Rows = new List<object[]>() };
                        while (reader.Read())
                        {
                            object[] row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            result.Rows.Add(row);
                        }
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            result.Columns.Add(reader.GetName(i));
                            result.Types.Add(ColumnType(reader.GetDataTypeName(i), result.Rows.Select(r => r[i]).Where(v => v != DBNull.Value).ToList()));
                            foreach (object[] row in result.Rows)
                                if (row[i] != DBNull.Value)
                                    row[i] = Convert(row[i], result.Types[i]);
                        }
                        return result;
                    }
                }
            }
        }

        SqliteCommand Command(string sql, Dictionary<string, object> parameters)
        {
            SqliteCommand command = new SqliteCommand(sql, db);
            if (parameters != null)
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    // Values are stored as SQLite types: bool as 1 or 0, DateTime as text to the
                    // millisecond, Guid as text, and decimal as double, which holds less precision
                    // than a SQL Server decimal.
                    object value = parameter.Value;
                    if (value is bool)
                        value = (bool)value ? 1L : 0L;
                    else if (value is DateTime)
                        value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    else if (value is Guid)
                        value = value.ToString();
                    else if (value is decimal)
                        value = (double)(decimal)value;
                    command.Parameters.AddWithValue(parameter.Key, value);
                }
            return command;
        }

        /// <summary>
        /// IF EXISTS (query) statement ELSE rest: returns the statement, or the rest, as the query finds rows.
        /// </summary>
        string ChooseBranch(string sql, Dictionary<string, object> parameters)
        {
            int open = sql.IndexOf('(');
            int close = Find(sql, open + 1, ")");
            string condition = sql.Substring(open + 1, close - open - 1);
            string rest = sql.Substring(close + 1);
            int otherwise = Find(rest, 0, "else");
            bool exists;
            using (SqliteCommand command = Command("select exists(" + Translate(condition) + ")", parameters))
                exists = System.Convert.ToInt64(command.ExecuteScalar()) != 0;
            if (exists)
                return (otherwise < 0 ? rest : rest.Substring(0, otherwise)).Trim();
            // An IF EXISTS without ELSE whose query finds no rows becomes a select that returns an
            // empty row set, where SQL Server returns no result set at all.
            return otherwise < 0 ? "select 0 where 0" : rest.Substring(otherwise + 4).Trim();
        }

        /// <summary>
        /// The index of the first word (or closing parenthesis) at depth 0, outside quotes, from start; -1 if none.
        /// </summary>
        static int Find(string sql, int start, string word)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                    quoted = !quoted;
                if (quoted)
                    continue;
                if (depth == 0 && string.Compare(sql, i, word, 0, word.Length, true) == 0 &&
                    (word == ")" || ((i == 0 || !char.IsLetterOrDigit(sql[i - 1])) && (i + word.Length == sql.Length || !char.IsLetterOrDigit(sql[i + word.Length])))))
                    return i;
                if (c == '(')
                    depth++;
                else if (c == ')')
                    depth--;
            }
            return -1;
        }

        static IEnumerable<string> Split(string script, char separator)
        {
            bool quoted = false;
            int start = 0;
            for (int i = 0; i <= script.Length; i++)
            {
                if (i < script.Length && script[i] == '\'')
                    quoted = !quoted;
                if (i == script.Length || (!quoted && script[i] == separator))
                {
                    yield return script.Substring(start, i - start);
                    start = i + 1;
                }
            }
        }

        static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\[dbo\]\.|\bdbo\.", "", Ignore);
            sql = Regex.Replace(sql, @"convert\s*\(\s*date\s*,\s*([^)]+)\)", "date($1)", Ignore);
            sql = Regex.Replace(sql, @"^delete\s+(?!from\b)", "delete from ", Ignore);
            Match top;
            while ((top = Regex.Match(sql, @"\btop\s*\(\s*(\d+)\s*\)\s*", Ignore)).Success)
            {
                sql = sql.Remove(top.Index, top.Length);
                int end = Find(sql, top.Index, ")");
                sql = sql.Insert(end < 0 ? sql.Length : end, " LIMIT " + top.Groups[1].Value);
            }
            if (Regex.IsMatch(sql, @"^create\s+table\b", Ignore))
            {
                sql = Regex.Replace(sql, @"\b\w+\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?", "INTEGER PRIMARY KEY AUTOINCREMENT", Ignore);
                sql = Regex.Replace(sql, @"\(\s*MAX\s*\)", "", Ignore);
                sql = Regex.Replace(sql, @"(?<![\[\w])(BIGINT|INT|BIT|DATETIME|DATE|TIME|NVARCHAR|VARCHAR|VARBINARY|UNIQUEIDENTIFIER|FLOAT)(?![\]\w])", "X_$1");
            }
            return sql;
        }

        /// <summary>
        /// The .NET type that SQL Server gives a column of this declared type; an expression takes
        /// the type of its values, integers as int.
        /// </summary>
        static Type ColumnType(string declared, List<object> values)
        {
            switch ((declared ?? "").ToUpperInvariant())
            {
                case "X_INT": return typeof(int);
                case "X_BIGINT": case "INTEGER": return typeof(long);
                case "X_BIT": return typeof(bool);
                case "X_DATETIME": case "X_DATE": return typeof(DateTime);
                case "X_VARBINARY": return typeof(byte[]);
                case "X_FLOAT": return typeof(double);
            }
            if (declared != null && declared.StartsWith("X_") || values.Count == 0 || values.Any(v => v is string))
                return typeof(string);
            if (values.All(v => v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue))
                return typeof(int);
            return values[0].GetType();
        }

        static object Convert(object value, Type type)
        {
            if (type == typeof(bool) && value is string)
                return ((string)value).Equals("true", StringComparison.OrdinalIgnoreCase) || (string)value == "1";
            if (type == typeof(DateTime) && value is string)
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            if (type == typeof(string) && value is byte[])
                return System.Text.Encoding.UTF8.GetString((byte[])value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            db.Dispose();
        }
    }
}
