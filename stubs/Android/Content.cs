// Stands in for Android.Content, Android.Content.PM, Android.Content.Res, Android.Database, Android.Net and
// Android.Provider (Mono.Android): contexts, intents, and one device-wide content resolver whose providers
// (calendar, global settings) keep the rows they are given.
using System.Globalization;
using System.Text.RegularExpressions;
using Android.Database;
using Android.Content.PM;

namespace Android.Content
{
	public abstract class Context
	{
		public const string NotificationService = "notification";
		static readonly HashSet<string> granted = new();
		static readonly App.NotificationManager notifications = new();
		static readonly ContentResolver resolver = new();

		public virtual ContentResolver ContentResolver => resolver;
		/// <summary>The installed package, the name MAUI's AppInfo reports.</summary>
		public virtual string PackageName => Microsoft.Maui.ApplicationModel.AppInfo.PackageName;
		/// <summary>
		/// Only the notification service exists in this stub, and any other name gives null;
		/// Android returns a system service for each name it defines.
		/// </summary>
		public virtual object GetSystemService(string name) => name == NotificationService ? notifications : null;
		/// <summary>
		/// In this stub, only permissions passed to Grant count as granted and all others are
		/// Denied; on Android the answer reflects what the user or system has granted the app.
		/// </summary>
		public Permission CheckSelfPermission(string permission) => granted.Contains(permission) ? Permission.Granted : Permission.Denied;
		internal static void Grant(string permission) => granted.Add(permission);
	}

	public class Intent
	{
		public string Action { get; set; }
		public OS.Bundle Extras { get; private set; }
		public Intent PutExtra(string name, string value) { (Extras ??= new()).PutString(name, value); return this; }
		public string GetStringExtra(string name) => Extras?.GetString(name);
	}

	public class ContentValues
	{
		internal readonly Dictionary<string, object> Values = new();
		public void Put(string key, int value) => Values[key] = value;
		public void Put(string key, long value) => Values[key] = value;
		public void Put(string key, string value) => Values[key] = value;
	}

	public static class ContentUris
	{
		public static Net.Uri WithAppendedId(Net.Uri contentUri, long id) => Net.Uri.Parse($"{contentUri}/{id}");
		/// <summary>
		/// A last segment that is not a number gives -1 here, whereas Android's ParseId throws a
		/// NumberFormatException in that case.
		/// </summary>
		public static long ParseId(Net.Uri contentUri) => long.TryParse(contentUri.LastPathSegment, out var id) ? id : -1;
	}

	/// <summary>
	/// The device's content providers as tables of rows keyed by content URI. A URI ending in a row id addresses
	/// that row. Selections are "column op ?" terms joined by AND (op one of = != &lt; &lt;= &gt; &gt;=).
	/// </summary>
	public class ContentResolver
	{
		readonly Dictionary<string, List<Dictionary<string, object>>> tables = new();
		long lastId;

		internal ContentResolver()
		{
			// The phone's own calendar, owner access (700), so the app has a calendar to write to.
			var calendar = new ContentValues();
			calendar.Put(Provider.CalendarContract.Calendars.InterfaceConsts.CalendarDisplayName, "Phone");
			calendar.Put(Provider.CalendarContract.Calendars.InterfaceConsts.CalendarAccessLevel, 700);
			Insert(Provider.CalendarContract.Calendars.ContentUri, calendar);
		}

		// Callers hold the lock on tables.
		List<Dictionary<string, object>> Table(Net.Uri uri, out long? id)
		{
			var s = uri.ToString();
			id = long.TryParse(uri.LastPathSegment, out var n) ? n : null;
			if (id != null) s = s[..s.LastIndexOf('/')];
			// Any URI gets a table on first use, so inserts and queries to any authority succeed
			// here; Android hands the URI to an installed provider and fails for an unknown one.
			return tables.TryGetValue(s, out var t) ? t : tables[s] = new();
		}

		public Net.Uri Insert(Net.Uri url, ContentValues values)
		{
			lock (tables)
			{
				var table = Table(url, out _);
				var row = new Dictionary<string, object>(values.Values) { ["_id"] = ++lastId };
				table.Add(row);
				return ContentUris.WithAppendedId(url, lastId);
			}
		}

		public ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			lock (tables)
			{
				var table = Table(uri, out var id);
				var rows = table.Where(r => Matches(r, id, selection, selectionArgs)).ToList();
				var columns = projection ?? rows.SelectMany(r => r.Keys).Distinct().ToArray();
				return new ListCursor(columns, rows.Select(r => columns.Select(c => r.GetValueOrDefault(c)).ToArray()).ToList());
			}
		}

		public int Delete(Net.Uri url, string where, string[] selectionArgs)
		{
			lock (tables) return Table(url, out var id).RemoveAll(r => Matches(r, id, where, selectionArgs));
		}

		static bool Matches(Dictionary<string, object> row, long? id, string selection, string[] args)
		{
			if (id != null && Convert.ToInt64(row["_id"]) != id) return false;
			if (string.IsNullOrWhiteSpace(selection)) return true;
			int arg = 0;
			foreach (var term in Regex.Split(selection, @"\s+AND\s+", RegexOptions.IgnoreCase))
			{
				var m = Regex.Match(term, @"^\s*(\w+)\s*(>=|<=|!=|=|>|<)\s*\?\s*$");
				// Only "column op ?" terms joined by AND are understood here, and anything else
				// throws ArgumentException; Android's calendar provider accepts full SQL WHERE
				// clauses.
				if (!m.Success) throw new ArgumentException("Unsupported selection: " + term);
				var left = Convert.ToString(row.GetValueOrDefault(m.Groups[1].Value), CultureInfo.InvariantCulture);
				var right = args[arg++];
				int c = double.TryParse(left, NumberStyles.Float, CultureInfo.InvariantCulture, out var a)
					&& double.TryParse(right, NumberStyles.Float, CultureInfo.InvariantCulture, out var b)
					? a.CompareTo(b) : string.CompareOrdinal(left, right);
				bool ok = m.Groups[2].Value switch { "=" => c == 0, "!=" => c != 0, ">" => c > 0, "<" => c < 0, ">=" => c >= 0, _ => c <= 0 };
				if (!ok) return false;
			}
			return true;
		}

		sealed class ListCursor(string[] columns, List<object[]> rows) : ICursor
		{
			int position = -1;
			public int Count => rows.Count;
			public bool MoveToFirst() => (position = 0) < rows.Count;
			public bool MoveToNext() => ++position < rows.Count;
			public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
			public long GetLong(int columnIndex) => Convert.ToInt64(rows[position][columnIndex], CultureInfo.InvariantCulture);
			public string GetString(int columnIndex) => Convert.ToString(rows[position][columnIndex], CultureInfo.InvariantCulture);
			/// <summary>
			/// Close does nothing here; on Android it releases the cursor, which is no longer valid
			/// afterwards.
			/// </summary>
			public void Close() { }
		}
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
	[Flags]
	public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000 }
	public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Database
{
	public interface ICursor
	{
		int Count { get; }
		bool MoveToFirst();
		bool MoveToNext();
		int GetColumnIndex(string columnName);
		long GetLong(int columnIndex);
		string GetString(int columnIndex);
		void Close();
	}
}

namespace Android.Net
{
	public class Uri
	{
		readonly string text;
		Uri(string text) => this.text = text;
		public static Uri Parse(string uriString) => new(uriString);
		public string LastPathSegment => text[(text.LastIndexOf('/') + 1)..];
		public override string ToString() => text;
	}
}

namespace Android.Provider
{
	public static class CalendarContract
	{
		public static class Calendars
		{
			public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://com.android.calendar/calendars");
			public static class InterfaceConsts
			{
				public const string Id = "_id";
				public const string CalendarDisplayName = "calendar_displayName";
				public const string CalendarAccessLevel = "calendar_access_level";
			}
		}
		public static class Events
		{
			public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://com.android.calendar/events");
		}
	}

	public static class Settings
	{
		/// <summary>Device-wide settings, kept as name/value rows of the settings provider.</summary>
		public static class Global
		{
			public const string AnimatorDurationScale = "animator_duration_scale";
			static readonly Net.Uri uri = Net.Uri.Parse("content://settings/global");

			public static float GetFloat(Content.ContentResolver cr, string name, float def)
			{
				var c = cr.Query(uri, ["value"], "name = ?", [name], null);
				return c.MoveToFirst() ? float.Parse(c.GetString(0), CultureInfo.InvariantCulture) : def;
			}

			public static bool PutFloat(Content.ContentResolver cr, string name, float value)
			{
				cr.Delete(uri, "name = ?", [name]);
				var row = new Content.ContentValues();
				row.Put("name", name);
				row.Put("value", value.ToString(CultureInfo.InvariantCulture));
				return cr.Insert(uri, row) != null;
			}
		}
	}
}
