// Stand-in for the gym back end's database: the entities, the seed loader (relative dates made current) and shared rules.
using System.Globalization;
using System.Text.Json;

namespace FitCloudApi;

public class Group { public string Namespace, FreezePolicy, SgApiKey; public int SubscriptionId, MainGym, MaxFreezeMonths, MaxBookings; public bool FreezeRequests; public double FreezeFee; }
public class Gym
{
	public int Id, TimeZone, DaysAhead, HoursBefore; public string Name, TimeZoneKey, TimeZoneId, Currency, Waiver;
	public bool CloudQr, Payments, ShowInstructors, ShowCapacity; public Area[] Areas = []; public Instructor[] Instructors = []; public Offer[] Offers = [];
}
public class Area { public int Id; public string Name; }
public class Instructor { public string Id, Name; }
public class Offer { public int Id, Days, Visits; public string Name; public double Price; }
public class Client
{
	public int Id, Card, Group, Gym, Loyalty; public string First, Last, Email, Password, Phone, Picture = "", Emergency, Qr, Push, Os, ConfirmCode, ResetCode;
	public DateTime? Birth; public bool Confirmed, Ban;
}
public class Equipment { public int Id, Stock; public string Name; public double Price; }
public class EventDef { public int Id, Gym; public string Name, Color, Description, Cover; public double Price; public bool BookOnline = true, WaitingList, Waiver; public Equipment[] Equipment = []; }
public class ClassSeed { public int Id, Def, Gym = 1, Area, Min = 60, Max, Others, WaitingOthers; public int? InHours; public int[] Days = [0]; public string At = "12:00"; public string[] Instr = []; public bool Cancelled; }
public class Session { public int Id, ClassId, Def, Gym, Area, Max, Others, WaitingOthers; public DateTime Start, End; public string[] Instr; public bool Cancelled; }
public class Booking { public int Client, Session, Method, Product; public double Charge; }
public class Waiting { public int Id, Client, Session; }
public class Membership
{
	public int Id, Card, Def, Gym, RecurringId, Payment, Visits, FreezeCount, StartDay, EndDay; public string Name;
	public bool Recurring, Paid, CanFreeze, Frozen; public double Price, FreezeFee; public int[] SharedWith = []; public DateTime Start, End;
}
public class Visit { public int Id, Client, Gym = 1, Membership, Day, Minutes = 60; public string At = "18:00"; public DateTime Enter; public DateTime? Left; }
public class Product { public int Invoice, Client, Id, Day; public string Name; public double Amount = 1, Price; public bool Paid = true; public DateTime Date; }
public class Note { public int Id, Client, Gym = 1, MinutesAgo; public string Title, Body, Data; public bool Seen; public DateTime Created; }
public class WaiverDoc { public int Id, Client, Gym, Day; public string Name, FileName, Container, ContentType = "text/plain", Text; public DateTime Uploaded; }
public class PayCard { public int Client, Gym; public string Number, Name; public bool Default; }
public class Deposit { public int Client, Day; public double Amount; public string Note; public DateTime Date; }
public class FreezeReq
{
	public int Id, Client, Service, RecurringId, Type, Duration = 1, PaymentType, Gym, Day; public string Message, DeclinedReason;
	public bool Approved, Declined; public DateTime Created, Modified, StartFreeze;
}
public class Mail { public string To, Subject, Body; public DateTime Sent; }
public record Token(int Client, DateTime Expires);

public class Seed
{
	public Group Group; public List<Gym> Gyms; public List<Client> Clients; public List<EventDef> Events; public List<ClassSeed> Classes;
	public List<Booking> Bookings = []; public List<Waiting> Waiting = []; public List<Membership> Memberships; public List<Visit> Visits = [];
	public List<Product> Products = []; public List<Note> Notifications = []; public List<WaiverDoc> Waivers = []; public List<PayCard> PaymentMethods = [];
	public List<Deposit> Deposits = []; public List<FreezeReq> FreezeRequests = [];
}

public static class Db
{
	static readonly JsonSerializerOptions Opt = new() { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
	public static string SeedPath = Environment.GetEnvironmentVariable("FITCLOUD_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
	public static double TokenMinutes = double.TryParse(Environment.GetEnvironmentVariable("FITCLOUD_TOKEN_MINUTES"), CultureInfo.InvariantCulture, out var m) ? m : 60;
	public static Group Group; public static List<Gym> Gyms; public static List<Client> Clients; public static List<EventDef> Defs; public static List<Session> Sessions;
	public static List<Booking> Bookings; public static List<Waiting> Waits; public static List<Membership> Memberships; public static List<Visit> Visits;
	public static List<Product> Products; public static List<Note> Notes; public static List<WaiverDoc> Waivers; public static List<PayCard> Cards;
	public static List<Deposit> Deposits; public static List<FreezeReq> Freezes; public static List<Mail> Mails = [];
	public static Dictionary<string, Token> Tokens = [];
	/// <summary>Billing answer of the portal's purchase and card pages; false (unpaid) unless a test sets it.</summary>
	public static bool BillingPaid;
	/// <summary>An /api/ endpoint that answers 500, and one whose next call is answered late; none unless a test sets them.</summary>
	public static string Failing;
	public static (string Path, int Ms)? Slow;

	public static void Load()
	{
		var s = JsonSerializer.Deserialize<Seed>(File.ReadAllText(SeedPath), Opt);
		(Group, Gyms, Clients, Defs, Bookings, Waits, Memberships, Visits) = (s.Group, s.Gyms, s.Clients, s.Events, s.Bookings, s.Waiting, s.Memberships, s.Visits);
		(Products, Notes, Waivers, Cards, Deposits, Freezes) = (s.Products, s.Notifications, s.Waivers, s.PaymentMethods, s.Deposits, s.FreezeRequests);
		var hour = DateTime.UtcNow.Date.AddHours(DateTime.UtcNow.Hour);
		Sessions = [.. s.Classes.SelectMany(c => c.Days.Select((d, i) =>
		{
			var start = c.InHours is int h ? hour.AddHours(h) : At(c.Gym, d, c.At);
			return new Session { Id = c.Id + i, ClassId = c.Id, Def = c.Def, Gym = c.Gym, Area = c.Area, Max = c.Max, Others = c.Others, WaitingOthers = c.WaitingOthers, Start = start, End = start.AddMinutes(c.Min), Instr = c.Instr, Cancelled = c.Cancelled };
		}))];
		foreach (var x in Memberships) { x.Start = At(x.Gym, x.StartDay, "00:00"); x.End = At(x.Gym, x.EndDay, "23:59"); }
		for (int i = 0; i < Visits.Count; i++) { var v = Visits[i]; v.Id = i + 1; v.Enter = At(v.Gym, v.Day, v.At); v.Left = v.Enter.AddMinutes(v.Minutes); }
		for (int i = 0; i < Products.Count; i++) { Products[i].Invoice = 7001 + i; Products[i].Date = At(Group.MainGym, Products[i].Day, "17:30"); }
		foreach (var n in Notes) n.Created = DateTime.UtcNow.AddMinutes(-n.MinutesAgo);
		foreach (var w in Waivers) { w.Uploaded = At(w.Gym, w.Day, "10:00"); Sign(w, Clients.First(c => c.Id == w.Client)); }
		foreach (var d in Deposits) d.Date = At(Group.MainGym, d.Day, "12:00");
		foreach (var f in Freezes) { f.Created = At(Group.MainGym, f.Day, "10:00"); f.Modified = f.Created.AddDays(1); f.StartFreeze = f.Created.AddDays(7); }
		Tokens.Clear(); Mails.Clear(); BillingPaid = false; Failing = null; Slow = null;
	}

	/// <summary>Fills a waiver document's name, file and text from its gym and client.</summary>
	public static void Sign(WaiverDoc w, Client c)
	{
		var g = Gym(w.Gym);
		w.Name ??= g.Waiver; w.Container ??= "waivers-" + Group.Namespace; w.FileName ??= $"waiver-{c.Id}-{w.Gym}-{w.Id}.txt";
		w.Text ??= $"{w.Name}\n\nI, {c.First} {c.Last} ({c.Email}), accept the rules of {g.Name} and train at my own risk.\nSigned {w.Uploaded:yyyy-MM-dd HH:mm} UTC.\n";
	}

	public static Gym Gym(int id) => Gyms.FirstOrDefault(g => g.Id == id);
	public static EventDef Def(int id) => Defs.FirstOrDefault(d => d.Id == id);
	public static Session Session(int id) => Sessions.FirstOrDefault(s => s.Id == id);
	public static int Next(IEnumerable<int> ids) => ids.DefaultIfEmpty(0).Max() + 1;

	public static TimeZoneInfo Tz(int gym)
	{
		var g = Gym(gym) ?? Gym(Group.MainGym);
		try { return TimeZoneInfo.FindSystemTimeZoneById(g.TimeZoneId); }
		catch { return TimeZoneInfo.CreateCustomTimeZone("gym", TimeSpan.FromHours(g.TimeZone), "gym", "gym"); }
	}
	/// <summary>UTC time of the gym's local clock time hh:mm on today + day.</summary>
	public static DateTime At(int gym, int day, string hhmm)
	{
		var tz = Tz(gym);
		var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, tz).Date.AddDays(day).Add(TimeSpan.Parse(hhmm, CultureInfo.InvariantCulture));
		return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), tz);
	}
	public static DateTime Local(int gym, DateTime utc) => TimeZoneInfo.ConvertTimeFromUtc(utc, Tz(gym));

	// Rules shared by the endpoints and the portal.
	public static int Attending(Session s) => s.Others + Bookings.Count(b => b.Session == s.Id);
	public static int WaitCount(Session s) => s.WaitingOthers + Waits.Count(w => w.Session == s.Id);
	public static double DepositOf(int client) => Math.Round(Deposits.Where(d => d.Client == client).Sum(d => d.Amount), 2);
	public static int ItemsLeft(Session s, Equipment e) => e.Stock - Bookings.Count(b => b.Session == s.Id && b.Product == e.Id);
	public static bool NeedsWaiver(EventDef d, Client c) => d.Waiver && !Waivers.Any(w => w.Client == c.Id && w.Gym == d.Gym);
	public static bool Owns(Membership m, int card) => m.Card == card || m.SharedWith.Contains(card);
	public static int VisitsLeft(Membership m) => m.Visits == 0 ? 0 : Math.Max(0, m.Visits - Visits.Count(v => v.Membership == m.Id));
	/// <summary>A membership on the card (own or shared) that covers the class: same gym, running at its start, paid, not frozen, visits left.</summary>
	public static Membership ValidFor(int card, Session s) => Memberships.FirstOrDefault(m => Owns(m, card) && m.Gym == s.Gym && m.Start <= s.Start && s.Start <= m.End
		&& m.Paid && !m.Frozen && (m.Visits == 0 || VisitsLeft(m) > 0));
	public static void Notify(int client, int gym, string title, string body, string data = null) =>
		Notes.Add(new Note { Id = Next(Notes.Select(n => n.Id)), Client = client, Gym = gym, Title = title, Body = body, Data = data, Created = DateTime.UtcNow });
	public static void Send(string to, string subject, string body) => Mails.Add(new Mail { To = to, Subject = subject, Body = body, Sent = DateTime.UtcNow });
}
