/*
 * Exposes a small SQLite name/value table to other apps through an Android content provider.
 * Subclasses supply the URI matcher and set the static authority, MIME types and settings URI.
 * Query and GetType route each URI by its match code, either to the whole table or to one row
 * named by the URI's last path segment. Writes arrive only through Insert, which relies on the
 * table's replace-on-conflict key to overwrite an existing name, while Update and Delete refuse.
 * SettingsDatabase creates the table on first open and seeds a first_run flag.
 */
using System;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.Net;
using Java.Lang;
using Android.OS;
using Uri = Android.Net.Uri;

namespace Mobile.Base.Droid
{
    public abstract class BaseSettingsProvider : ContentProvider
    {
        public static string Authority { get; set; }
        public static string SettingsMimeType { get; set; }
        public static string SettingMimeType { get; set; }
        /// <summary>
        /// Content URI for this app's own provider; SettingsService reads and writes through it and
        /// compares its authority to skip itself.
        /// </summary>
        public static Android.Net.Uri SettingsUri { get; set; }
        public const string SETTINGS_PATH = "settings";
        SettingsDatabase settingsDB;
        /// <summary>
        /// Match codes the subclass's UriMatcher must return: 0 for the whole collection, 1 for one
        /// named setting; any other result makes Query and GetType throw.
        /// </summary>
        protected const int GET_ALL_SETTINGS = 0;
        protected const int GET_ONE_SETTING = 1;

        public static class InterfaceConsts
        {
            public const string Name = "name";
            public const string Value = "value";
        }

        public override bool OnCreate()
        {
            settingsDB = new SettingsDatabase(Context);
            return true;
        }

        UriMatcher uriMatcher;
        /// <summary>
        /// Built on first use, so the subclass's BuildUriMatcher runs once, when the first URI is
        /// routed.
        /// </summary>
        UriMatcher UriMatcher
        {
            get
            {
                if (uriMatcher == null)
                {
                    uriMatcher = BuildUriMatcher();
                }

                return uriMatcher;
            }
        }

        protected abstract UriMatcher BuildUriMatcher();

        public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            switch (UriMatcher.Match(uri))
            {
                case GET_ALL_SETTINGS:
                    return GetSettings();
                case GET_ONE_SETTING:
                    return GetSetting(uri.LastPathSegment);
                default:
                    throw new IllegalArgumentException("Unknown Uri: " + uri);
            }
        }

        private ICursor GetSettings()
        {
            return settingsDB.ReadableDatabase.RawQuery("SELECT name, value FROM settings", null);
        }

        private ICursor GetSetting(string name)
        {
            // The name is bound as a parameter; a null path segment is replaced by an empty string
            // before binding.
            return settingsDB.ReadableDatabase.RawQuery("SELECT name, value FROM settings WHERE name = ?", new[] { name ?? string.Empty });
        }

        public override string GetType(Uri uri)
        {
            switch (UriMatcher.Match(uri))
            {
                case GET_ALL_SETTINGS:
                    return SettingsMimeType;
                case GET_ONE_SETTING:
                    return SettingMimeType;
                default:
                    throw new IllegalArgumentException("Unknown Uri: " + uri);
            }
        }

        public override Uri Insert(Uri uri, ContentValues values)
        {
            // Insert returns -1 on failure, which the check turns into an SQLException; on success
            // the row id is appended to the request URI and its observers are notified.
            long rowID = settingsDB.ReadableDatabase.Insert(SETTINGS_PATH, null, values);
            if (rowID > 0)
            {
                Uri insertedUri = ContentUris.WithAppendedId(uri, rowID);
                Context.ContentResolver.NotifyChange(insertedUri, null);
                return insertedUri;
            }
            throw new SQLException("Failed to insert row into " + uri);
        }

        public override int Delete(Uri uri, string selection, string[] selectionArgs)
        {
            throw new UnsupportedOperationException();
        }

        public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            throw new UnsupportedOperationException();
        }
    }

    class SettingsDatabase : SQLiteOpenHelper
    {
        const string create_settings_table_sql = "CREATE TABLE [settings] ([name] TEXT PRIMARY KEY NOT NULL UNIQUE ON CONFLICT REPLACE, [value] TEXT NOT NULL)";
        const string DatabaseName = "settings.db";
        const int DatabaseVersion = 1;

        public SettingsDatabase(Context context) : base(context, DatabaseName, null, DatabaseVersion) { }

        public override void OnCreate(SQLiteDatabase db)
        {
            db.ExecSQL(create_settings_table_sql);
            // Seeding 'true' makes the first SettingsService on a fresh install pull from sibling
            // apps instead of pushing.
            db.ExecSQL("INSERT INTO settings (name, value) VALUES ('first_run', 'true')");
        }

        public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
        {
            throw new UnsupportedOperationException();
        }
    }
}
