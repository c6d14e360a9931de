// Stand-in for a sibling NorneLin app: its exported settings provider (name/value rows in its own SQLite database).
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Uri = Android.Net.Uri;

namespace AndroidDevice
{
    public class SiblingSettingsProvider : ContentProvider
    {
        Database db;

        public override bool OnCreate() { db = new Database(Context); return true; }

        // content://<authority>/settings lists every row, .../settings/<name> one.
        public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            uri.PathSegments.Count > 1
                ? db.ReadableDatabase.RawQuery("SELECT name, value FROM settings WHERE name = ?", new[] { uri.LastPathSegment })
                : db.ReadableDatabase.RawQuery("SELECT name, value FROM settings", null);

        public override Uri Insert(Uri uri, ContentValues values)
        {
            long id = db.WritableDatabase.Insert("settings", null, values);
            return id > 0 ? ContentUris.WithAppendedId(uri, id) : throw new SQLException("Failed to insert row into " + uri);
        }

        public override string GetType(Uri uri) => null;
        public override int Delete(Uri uri, string selection, string[] selectionArgs) => throw new Java.Lang.UnsupportedOperationException();
        public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs) => throw new Java.Lang.UnsupportedOperationException();

        class Database : SQLiteOpenHelper
        {
            public Database(Context context) : base(context, "settings.db", null, 1) { }
            public override void OnCreate(SQLiteDatabase db) =>
                db.ExecSQL("CREATE TABLE IF NOT EXISTS settings (name TEXT PRIMARY KEY ON CONFLICT REPLACE, value TEXT NOT NULL)");
            public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion) { }
        }
    }
}
