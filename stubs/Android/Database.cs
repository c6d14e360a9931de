// Stand-in for Android.Database and Android.Database.Sqlite, over Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content;
using AndroidHost;
using Microsoft.Data.Sqlite;

namespace Android.Database
{
    public interface ICursor
    {
        bool IsAfterLast { get; }
        bool MoveToFirst();
        bool MoveToNext();
        string GetString(int columnIndex);
        void Close();
    }

    // Rows held in memory; the position starts before the first row, and an empty cursor is after its last.
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly List<object[]> rows;
        int position = -1;
        public MatrixCursor(List<object[]> rows) { this.rows = rows; }
        public bool IsAfterLast => rows.Count == 0 || position >= rows.Count;
        public bool MoveToFirst() { position = 0; return rows.Count > 0; }
        public bool MoveToNext() { if (position < rows.Count) position++; return position < rows.Count; }
        /// <summary>
        /// Before the first row or past the last, the list index throws ArgumentOutOfRangeException
        /// here, where Android's cursor throws CursorIndexOutOfBoundsException.
        /// </summary>
        public string GetString(int columnIndex) => rows[position][columnIndex] is DBNull ? null : Convert.ToString(rows[position][columnIndex]);
        public void Close() { }
    }

    public class ContentObserver : Java.Lang.Object { }

    public class SQLException : Java.Lang.RuntimeException { public SQLException(string message) : base(message) { } }
}

namespace Android.Database.Sqlite
{
    public class SQLiteDatabase : Java.Lang.Object
    {
        public interface ICursorFactory { }

        readonly SqliteConnection connection;

        internal SQLiteDatabase(string path)
        {
            connection = new SqliteConnection("Data Source=" + path + ";Pooling=False");
            connection.Open();
        }

        internal int Version
        {
            get { lock (connection) using (var c = Command("PRAGMA user_version", null)) return Convert.ToInt32(c.ExecuteScalar()); }
            set => ExecSQL("PRAGMA user_version = " + value);
        }

        public void ExecSQL(string sql)
        {
            lock (connection) using (var c = Command(sql, null)) c.ExecuteNonQuery();
        }

        public ICursor RawQuery(string sql, string[] selectionArgs)
        {
            var rows = new List<object[]>();
            lock (connection)
                using (var c = Command(sql, selectionArgs))
                using (var r = c.ExecuteReader())
                    while (r.Read())
                    {
                        var row = new object[r.FieldCount];
                        r.GetValues(row);
                        rows.Add(row);
                    }
            return new MatrixCursor(rows);
        }

        // The new row id, or -1 when SQLite refuses the row (Android does not throw here).
        public long Insert(string table, string nullColumnHack, ContentValues values)
        {
            var columns = values.Values.Keys.ToList();
            // nullColumnHack is ignored: with no values the column list is empty, SQLite rejects
            // the statement and the result is -1, where Android would insert a row with that
            // column set to null.
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", columns.Select(_ => "?")) + ")";
            try
            {
                lock (connection)
                {
                    using (var c = Command(sql, columns.Select(k => values.Values[k]).ToArray())) c.ExecuteNonQuery();
                    using (var c = Command("SELECT last_insert_rowid()", null)) return (long)c.ExecuteScalar();
                }
            }
            catch (SqliteException)
            {
                return -1;
            }
        }

        // Android binds '?' by position; Microsoft.Data.Sqlite binds by name, so each '?' outside quotes becomes ?1, ?2...
        SqliteCommand Command(string sql, string[] args)
        {
            var text = new StringBuilder();
            char quote = '\0';
            int n = 0;
            foreach (char ch in sql)
            {
                if (quote != '\0') { if (ch == quote) quote = '\0'; }
                else if (ch == '\'' || ch == '"') quote = ch;
                else if (ch == '[') quote = ']';
                else if (ch == '?') { text.Append('?').Append(++n); continue; }
                text.Append(ch);
            }
            var c = connection.CreateCommand();
            c.CommandText = text.ToString();
            for (int i = 0; i < n; i++)
                c.Parameters.AddWithValue("?" + (i + 1), (object)args?[i] ?? DBNull.Value);
            return c;
        }
    }

    // Opens <data>/<package>/databases/<name> on first use; a new file (user_version 0) gets OnCreate, an older one OnUpgrade.
    public abstract class SQLiteOpenHelper : Java.Lang.Object
    {
        readonly Context context;
        readonly string name;
        readonly int version;
        SQLiteDatabase database;

        protected SQLiteOpenHelper(Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
        {
            this.context = context; this.name = name; this.version = version;
        }

        public SQLiteDatabase ReadableDatabase => WritableDatabase;

        public SQLiteDatabase WritableDatabase
        {
            get
            {
                lock (this)
                {
                    if (database != null)
                        return database;
                    string path = Path.Combine(Host.DataDir(context.Package), "databases", name);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    var db = new SQLiteDatabase(path);
                    int current = db.Version;
                    if (current != version)
                    {
                        db.ExecSQL("BEGIN");
                        try
                        {
                            // A stored version above the requested one also goes to OnUpgrade
                            // here; Android calls onDowngrade instead, which throws by default.
                            if (current == 0) OnCreate(db); else OnUpgrade(db, current, version);
                            db.Version = version;
                            db.ExecSQL("COMMIT");
                        }
                        catch
                        {
                            db.ExecSQL("ROLLBACK");
                            throw;
                        }
                    }
                    return database = db;
                }
            }
        }

        public abstract void OnCreate(SQLiteDatabase db);
        public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);
    }
}
