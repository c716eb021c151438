// Stand-in for the back end's account endpoints: login, clients and family, push token, waivers, notifications, ban, ForgetMe, freeze requests.
using System.Security.Cryptography;

namespace FitCloudApi;

public class LoginBody { public string UserName { get; set; } public string Password { get; set; } }
public class FreezeBody
{
	public int ClientID { get; set; } public int CardId { get; set; } public int ServiceId { get; set; } public int RecurringId { get; set; }
	public int Type { get; set; } public string Message { get; set; } public int Duration { get; set; } public DateTime StartFreezeDate { get; set; }
	public int PaymentServiceType { get; set; } public int GymId { get; set; }
}

static class AccountApi
{
	public static void Map(RouteGroupBuilder a)
	{
		a.MapPost("Login", (LoginBody b) =>
		{
			var c = Db.Clients.FirstOrDefault(c => H.SameEmail(c.Email, b?.UserName));
			if (c == null || c.Password == null || c.Password != b.Password) return Results.Text("Invalid credentials.", statusCode: 401);
			if (!c.Confirmed) return Results.Text("Email confirmation requiered.", statusCode: 401);
			var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
			var exp = DateTime.UtcNow.AddMinutes(Db.TokenMinutes);
			Db.Tokens[token] = new Token(c.Id, exp);
			return Results.Json(new { accessToken = token, refreshToken = (string)null, expiration = ((int)(Db.TokenMinutes * 60)).ToString(), expirationDate = exp });
		});

		a.MapGet("GetClientInfoByEmail", (HttpContext x, string email) =>
			Db.Clients.FirstOrDefault(c => H.SameEmail(c.Email, email) && c.Group == H.Me(x).Group) is { } c ? Results.Json(H.User(c)) : Results.NotFound());
		a.MapGet("GetClientsByGroupId", (HttpContext x, int groupId) =>
			Db.Clients.Where(c => c.Group == groupId && groupId == H.Me(x).Group).Select(H.User));

		a.MapGet("GetBlobDocumentsByClientId", (HttpContext x, int clientId) => H.Cl(x, clientId) is { } c
			? Results.Json(Db.Waivers.Where(w => w.Client == c.Id).Select(w => new
			{
				contentType = w.ContentType, fileName = w.FileName, url = $"{H.Base(x)}waiver/file/{w.Container}/{w.FileName}", waiverName = w.Name,
				uploadDate = w.Uploaded, container = w.Container
			}))
			: Results.NotFound());
		a.MapGet("DownloadWaiver", (HttpContext x, string container, string fileName) =>
			Db.Waivers.FirstOrDefault(w => w.Container == container && w.FileName == fileName && H.Cl(x, w.Client) != null) is { } w
				? H.Str($"{H.Base(x)}waiver/file/{w.Container}/{w.FileName}") : Results.NotFound());

		a.MapGet("CheckClientTokenNotificationByClientId", (HttpContext x, int clientId) => H.Cl(x, clientId) is { } c ? H.Str(c.Push ?? "") : Results.NotFound());
		a.MapPost("UpdateClientTokenAndOSByClientId", (HttpContext x, int clientId, string tokenNotification, string mobileOsType, string mobileAppVersion) =>
		{
			if (H.Cl(x, clientId) is not { } c) return Results.NotFound();
			// Logout sends the literal text "null": the device stops receiving pushes.
			c.Push = string.IsNullOrEmpty(tokenNotification) || tokenNotification == "null" ? null : tokenNotification;
			c.Os = $"{mobileOsType} {mobileAppVersion}";
			return H.Str("Token updated successfully");
		});

		a.MapGet("GetNotificationByClientId", (HttpContext x, int clientId, bool isSeen) =>
			H.Cl(x, clientId) is { } c ? Results.Json(Notes(c, n => n.Seen == isSeen)) : Results.NotFound());
		// Older list: seen notifications only, so the app's two lists do not repeat items.
		a.MapGet("GetNotificationByDateAndClientId", (HttpContext x, string dateBegin, string dateEnd, int clientId) =>
			H.Cl(x, clientId) is { } c ? Results.Json(Notes(c, n => n.Seen && n.Created >= H.D(dateBegin) && n.Created <= H.D(dateEnd))) : Results.NotFound());
		a.MapPost("UpdateClientNotificationSeened", (HttpContext x, int clientId) =>
		{
			if (H.Cl(x, clientId) is not { } c) return Results.NotFound();
			Db.Notes.Where(n => n.Client == c.Id).ToList().ForEach(n => n.Seen = true);
			return H.Str("Notifications updated successfully");
		});

		a.MapPost("GetClientBanBookingStatus", (HttpContext x, int clientId) => H.Cl(x, clientId)?.Ban ?? false);

		// Anonymises the caller: renamed to the given words, contact data and payment cards removed, login ended (a bearer token
		// already issued stays valid until it expires, so the logout call the app makes next still goes through).
		a.MapPost("ForgetMe", (HttpContext x, int clientId, int cardId, string email, string forgetMeFirstName, string forgetMeLastName) =>
		{
			var c = H.Me(x);
			if (c.Id != clientId || c.Card != cardId || !H.SameEmail(email, c.Email)) return 0;
			(c.First, c.Last) = (forgetMeFirstName ?? "Forgotten", forgetMeLastName ?? "user");
			(c.Email, c.Password, c.Phone, c.Emergency, c.Birth, c.Picture, c.Push) = ($"forgotten-{c.Id}@anonymised.invalid", null, null, null, null, "", null);
			Db.Cards.RemoveAll(p => p.Client == c.Id);
			return 1;
		});

		a.MapPost("AddFreezeRequest", (HttpContext x, FreezeBody b) =>
		{
			var c = H.Cl(x, b.ClientID);
			var m = Db.Memberships.FirstOrDefault(m => m.Id == b.ServiceId && m.Card == b.CardId);
			if (c == null || c.Card != b.CardId || m == null || !m.CanFreeze || !Db.Group.FreezeRequests || b.Type is < 0 or > 3 || string.IsNullOrWhiteSpace(b.Message)) return false;
			// A monthly freeze sends back the instalment's Date_start as it came, a gym-local value; a date range sends a UTC instant.
			var start = b.StartFreezeDate.Kind == DateTimeKind.Local ? b.StartFreezeDate.ToUniversalTime()
				: b.PaymentServiceType == 0 && b.StartFreezeDate.Kind == DateTimeKind.Unspecified ? TimeZoneInfo.ConvertTimeToUtc(b.StartFreezeDate, Db.Tz(m.Gym))
				: DateTime.SpecifyKind(b.StartFreezeDate, DateTimeKind.Utc);
			if (b.Type == 0)
			{
				if (b.Duration < 1) return false;
				// Monthly recurring: start at an unpaid, unfrozen future instalment, at most the gym's month limit.
				if (b.PaymentServiceType == 0 && (b.Duration > Db.Group.MaxFreezeMonths || !Db.Memberships.Any(f => f.RecurringId == m.RecurringId && m.RecurringId > 0
					&& !f.Paid && !f.Frozen && Math.Abs((f.Start - start).TotalMinutes) < 1))) return false;
			}
			Db.Freezes.Add(new FreezeReq
			{
				Id = Db.Next(Db.Freezes.Select(f => f.Id)), Client = c.Id, Service = m.Id, RecurringId = b.RecurringId, Type = b.Type, Duration = b.Duration,
				PaymentType = b.PaymentServiceType, Gym = b.GymId > 0 ? b.GymId : m.Gym, Message = b.Message.Trim(), Created = DateTime.UtcNow, Modified = DateTime.UtcNow, StartFreeze = start
			});
			return true;
		});
		a.MapGet("GetFreezeRequestByClientId", (HttpContext x, int clientId) => H.Cl(x, clientId) is { } c ? Results.Json(Freezes(c, f => true)) : Results.NotFound());
		a.MapGet("GetUnapprovedFreezeRequestsByClientId", (HttpContext x, int clientId) =>
			H.Cl(x, clientId) is { } c ? Results.Json(Freezes(c, f => !f.Approved && !f.Declined)) : Results.NotFound());
	}

	/// <summary>NotificationModel has no parameterless constructor: dateNow is always sent.</summary>
	static IEnumerable<object> Notes(Client c, Func<Note, bool> which) => Db.Notes.Where(n => n.Client == c.Id && which(n)).OrderByDescending(n => n.Created)
		.Select(n => new { id = n.Id, title = n.Title, body = n.Body, dateCreated = n.Created, isSeen = n.Seen, gymName = Db.Gym(n.Gym)?.Name, data = n.Data, dateNow = n.Created });

	/// <summary>Pending is left to the app: it follows isApproved/isDeclined, which come last. Dates go out as the gym's local values, with no zone:
	/// the clock times of creation and change, and the local date on which the freeze starts.</summary>
	static IEnumerable<object> Freezes(Client c, Func<FreezeReq, bool> which) => Db.Freezes.Where(f => f.Client == c.Id && which(f)).OrderByDescending(f => f.Created)
		.Select(f => new
		{
			id = f.Id, serviceId = f.Service, serviceName = Db.Memberships.FirstOrDefault(m => m.Id == f.Service)?.Name, message = f.Message, type = f.Type,
			duration = f.Duration, dateCreated = Db.Local(f.Gym, f.Created), dateModified = Db.Local(f.Gym, f.Modified), gymName = Db.Gym(f.Gym)?.Name, recurringId = f.RecurringId,
			paymentServiceType = f.PaymentType, startFreezeDate = Db.Local(f.Gym, f.StartFreeze).Date, declinedReason = f.DeclinedReason, isApproved = f.Approved, isDeclined = f.Declined
		});
}
