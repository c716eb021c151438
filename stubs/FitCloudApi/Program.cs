// Stand-in for the gym's REST back end (under /api/) and its web portal (the root, GetGeneralInfo's BaseUrl).
// Run: dotnet run --project stubs/FitCloudApi -- --urls http://127.0.0.1:5080
using System.Globalization;
using FitCloudApi;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.IncludeFields = true);
var app = builder.Build();
Db.Load();

// One request at a time keeps the in-memory data consistent; /api/ calls other than Login and GetGeneralInfo need a live Bearer token.
// A test can make one endpoint fail (500) or answer its next call late (the wait is outside the gate, so other calls go on).
var gate = new SemaphoreSlim(1);
app.Use(async (x, next) =>
{
	var p = x.Request.Path.Value ?? "";
	if (Db.Slow is { } slow && p.Equals("/api/" + slow.Path, StringComparison.OrdinalIgnoreCase)) { Db.Slow = null; await Task.Delay(slow.Ms); }
	await gate.WaitAsync();
	try
	{
		if (Db.Failing != null && p.Equals("/api/" + Db.Failing, StringComparison.OrdinalIgnoreCase))
		{
			x.Response.StatusCode = 500;
			await x.Response.WriteAsync("Internal Server Error");
			return;
		}
		if (p.StartsWith("/api/", StringComparison.OrdinalIgnoreCase) && !p.Equals("/api/Login", StringComparison.OrdinalIgnoreCase)
			&& !p.Equals("/api/GetGeneralInfo", StringComparison.OrdinalIgnoreCase))
		{
			var h = x.Request.Headers.Authorization.ToString();
			if (!h.StartsWith("Bearer ") || !Db.Tokens.TryGetValue(h[7..].Trim(), out var t) || t.Expires < DateTime.UtcNow)
			{
				x.Response.StatusCode = 401;
				await x.Response.WriteAsync("Unauthorized");
				return;
			}
			x.Items["me"] = Db.Clients.First(c => c.Id == t.Client);
		}
		await next();
	}
	finally { gate.Release(); }
});

var api = app.MapGroup("/api");
AccountApi.Map(api);
GymApi.Map(api);
ScheduleApi.Map(api);
Portal.Map(app);

// Test-only switches (nothing in the app calls them).
var t = app.MapGroup("/test");
t.MapPost("billing", (bool paid) => Results.Json(new { paid = Db.BillingPaid = paid }));
t.MapPost("gym", (int gymId, bool cloudQr) => Db.Gym(gymId) is { } g ? Results.Json(new { gymId, cloudQr = g.CloudQr = cloudQr }) : Results.NotFound());
t.MapPost("zone", (int gymId, string key, string id, int hours) => Db.Gym(gymId) is { } g ? Results.Json(new { gymId, key = g.TimeZoneKey = key, id = g.TimeZoneId = id, hours = g.TimeZone = hours }) : Results.NotFound());
t.MapPost("ban", (int clientId, bool on) => Db.Clients.FirstOrDefault(c => c.Id == clientId) is { } c ? Results.Json(new { clientId, ban = c.Ban = on }) : Results.NotFound());
t.MapPost("freeze", (int id, bool approve, string reason) =>
{
	var f = Db.Freezes.FirstOrDefault(f => f.Id == id);
	if (f == null || f.Approved || f.Declined) return Results.NotFound();
	(f.Approved, f.Declined, f.DeclinedReason, f.Modified) = (approve, !approve, approve ? null : reason, DateTime.UtcNow);
	var m = Db.Memberships.FirstOrDefault(m => m.Id == f.Service);
	if (approve && m != null && f.Type is 0 or 1) { m.Frozen = f.Type == 0; if (f.Type == 0) m.FreezeCount++; }
	Db.Notify(f.Client, f.Gym, "Membership request " + (approve ? "approved" : "declined"), $"Your request for {m?.Name} was {(approve ? "approved" : "declined")}.");
	return Results.Json(new { id, approved = approve });
});
t.MapPost("name", (int clientId, string first) => Db.Clients.FirstOrDefault(c => c.Id == clientId) is { } c ? Results.Json(new { clientId, first = c.First = first }) : Results.NotFound());
t.MapPost("fail", (string path) => Results.Json(new { fail = Db.Failing = path }));
t.MapPost("slow", (string path, int ms) => { Db.Slow = (path, ms); return Results.Json(new { path, ms }); });
t.MapGet("outbox", () => Db.Mails);
t.MapPost("reset", () => { Db.Load(); return Results.Ok(); });

app.Run();

/// <summary>Helpers shared by the endpoint groups: the caller, lookups within the caller's family group, parsing and the JSON shapes the app reads.</summary>
static class H
{
	public static Client Me(HttpContext x) => (Client)x.Items["me"];
	/// <summary>A client of the caller's own group (family), or null.</summary>
	public static Client Cl(HttpContext x, int id) => Db.Clients.FirstOrDefault(c => c.Id == id && c.Group == Me(x).Group);
	public static Client ByCard(HttpContext x, int card) => Db.Clients.FirstOrDefault(c => c.Card == card && c.Group == Me(x).Group);
	public static string Base(HttpContext x) => $"{x.Request.Scheme}://{x.Request.Host}/";
	/// <summary>Emails match whatever their case and surrounding spaces.</summary>
	public static bool SameEmail(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
	/// <summary>Dates come as UTC clock times "yyyy-MM-dd HH:mm".</summary>
	public static DateTime D(string s) => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
	public static IResult Str(string s) => Results.Json(s);

	public static object User(Client c) => new
	{
		clientID = c.Id, firstName = c.First, lastName = c.Last, email = c.Email, pictureLink = c.Picture ?? "", emergencyName = c.Emergency,
		birthdate = c.Birth, telephone = c.Phone, cardID = c.Card, hasWaiver = Db.Waivers.Any(w => w.Client == c.Id), banBooking = c.Ban,
		loyaltyPoints = c.Loyalty, groupId = c.Group, qRcode = c.Qr, gymId = c.Gym
	};

	/// <summary>A class occurrence as ReservationModel; gymId and cancelled precede date and colour because the app's setters read them.</summary>
	public static object Res(Session s, Booking b = null, Waiting w = null)
	{
		var d = Db.Def(s.Def); var g = Db.Gym(s.Gym);
		var ins = s.Instr.Select(i => g.Instructors.FirstOrDefault(q => q.Id == i)).Where(i => i != null).ToList();
		return new
		{
			id = s.Id, publicEventID = d.Id, gymId = g.Id, gymName = g.Name, cancelled = s.Cancelled, classID = s.ClassId, title = d.Name, name = d.Name,
			date = s.Start, dateEnd = s.End, publicEventColor = d.Color, areaName = g.Areas.FirstOrDefault(a => a.Id == s.Area)?.Name, areaID = s.Area,
			instructorID = ins.FirstOrDefault()?.Id, instructorIDs = string.Join(",", ins.Skip(1).Select(i => i.Id)),
			instructorName = ins.Count > 0 ? string.Join(",", ins.Select(i => i.Name)) : null, peopleAttending = Db.Attending(s), maxClients = s.Max,
			waitingPeopleCount = Db.WaitCount(s), bookOnline = d.BookOnline, waitingList = d.WaitingList, waitingListID = w?.Id ?? 0,
			publicEventDescription = "", notifyInstructor = false, productName = b == null ? null : d.Equipment.FirstOrDefault(e => e.Id == b.Product)?.Name
		};
	}

	/// <summary>A membership as MembershipModel; its dates go out as the gym's local calendar values (00:00 and 23:59 of its days), with no zone.</summary>
	public static object Mem(Membership m, int card) => new
	{
		serviceID = m.Id, serviceName = m.Name, date_start = Db.Local(m.Gym, m.Start), date_end = Db.Local(m.Gym, m.End), visitsLeft = Db.VisitsLeft(m), visitsCount = m.Visits,
		hasntCount = m.Visits == 0, totalPrice = m.Price, isSharedMembership = m.Card != card, gymId = m.Gym, recurring = m.Recurring,
		recurringId = m.RecurringId, payment = m.Payment, paid = m.Paid, serviceDefinitionID = m.Def, canFreeze = m.CanFreeze,
		freezeCount = m.FreezeCount, freezeFeePerMonth = m.FreezeFee, isActive = m.Start <= DateTime.UtcNow && DateTime.UtcNow <= m.End, isFrozen = m.Frozen
	};
}
