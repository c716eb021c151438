// Stand-in for the back end's schedule endpoints: timetable, event definitions, bookings with their checks, equipment, waiting lists.
namespace FitCloudApi;

public class JoinBody
{
	public int ScheduleContentId { get; set; } public int ClientId { get; set; } public int GymId { get; set; } public int ProductId { get; set; }
	public int PaymentMethod { get; set; } public int WaitingListId { get; set; } public string VisitName { get; set; } public string Language { get; set; }
}

static class ScheduleApi
{
	public static void Map(RouteGroupBuilder a)
	{
		a.MapGet("GetPublicEventsDefinition", (int gymId) => Db.Defs.Where(d => d.Gym == gymId).Select(d => new
		{
			id = d.Id, publicEventID = d.Id, gymId = d.Gym, gymName = Db.Gym(d.Gym)?.Name, title = d.Name, name = d.Name, publicEventColor = d.Color,
			description = d.Description, coverPhotoURL = d.Cover, bookOnline = d.BookOnline, waitingList = d.WaitingList
		}));
		a.MapGet("GetSchedules", (string datestart, string dateend, int gymId) =>
			Db.Sessions.Where(s => s.Gym == gymId && s.Start >= H.D(datestart) && s.Start <= H.D(dateend)).OrderBy(s => s.Start).Select(s => H.Res(s)));
		a.MapGet("GetScheduleContentById", (int scheduleContentId) => Db.Session(scheduleContentId) is { } s ? Results.Json(H.Res(s)) : Results.NotFound());
		a.MapGet("GetScheduleByClientId", (HttpContext x, int clientId, string date, string dateend) => H.Cl(x, clientId) is { } c
			? Results.Json(Db.Bookings.Where(b => b.Client == c.Id).Select(b => (b, s: Db.Session(b.Session)))
				.Where(p => p.s.Start >= H.D(date) && p.s.Start <= H.D(dateend)).OrderBy(p => p.s.Start).Select(p => H.Res(p.s, p.b)))
			: Results.NotFound());
		a.MapGet("GetClientWaitingListByClientId", (HttpContext x, int clientId) => H.Cl(x, clientId) is { } c
			? Results.Json(Db.Waits.Where(w => w.Client == c.Id).Select(w => (w, s: Db.Session(w.Session))).OrderBy(p => p.s.Start).Select(p => H.Res(p.s, null, p.w)))
			: Results.NotFound());
		a.MapGet("CheckForWaitingPeopleByScheduleContentId", (int scheduleContentId) => Db.Session(scheduleContentId) is { } s ? Db.WaitCount(s) : 0);

		a.MapGet("HasValidMembership", (HttpContext x, int clientCardId, int scheduleId, int gymId) =>
			H.ByCard(x, clientCardId) != null && Db.Session(scheduleId) is { } s && s.Gym == gymId && Db.ValidFor(clientCardId, s) != null);
		a.MapGet("GetEventEquipment", (int scheduleContentId) => Db.Session(scheduleContentId) is { } s
			? Results.Json(Db.Def(s.Def).Equipment.Select(e => new { productID = e.Id, productName = e.Name, priceBuy = e.Price, priceSell = e.Price, itemsLeft = Db.ItemsLeft(s, e) }))
			: Results.NotFound());
		a.MapGet("NeedsToSignWaiverGroupEvent", (HttpContext x, int publicEventDefinitionID, int clientID) =>
			Db.Def(publicEventDefinitionID) is { } d && H.Cl(x, clientID) is { } c && Db.NeedsWaiver(d, c));
		a.MapGet("GetPublicEventPrice", (int publicEventDefinitionID) => Db.Def(publicEventDefinitionID)?.Price ?? 0);
		a.MapGet("CheckClientJoinedEventByEventID", (int clientId, int scheduleContentId) => Db.Bookings.Any(b => b.Client == clientId && b.Session == scheduleContentId));

		a.MapPost("JoinEvent", (HttpContext x, JoinBody b) => Join(x, b));
		a.MapPost("JoinWaitingList", (HttpContext x, JoinBody b) =>
		{
			var s = Db.Session(b.ScheduleContentId);
			if (s == null) return 8;
			var c = H.Cl(x, b.ClientId);
			if (c == null) return 2;
			if (Db.Waits.Any(w => w.Client == c.Id && w.Session == s.Id)) return 5;
			// Only for a full, upcoming class with a waiting list, that the client has not booked.
			if (!Db.Def(s.Def).WaitingList || s.Cancelled || c.Ban || s.Start <= DateTime.UtcNow || Db.Attending(s) < s.Max
				|| Db.Bookings.Any(k => k.Client == c.Id && k.Session == s.Id)) return 3;
			Db.Waits.Add(new Waiting { Id = Db.Next(Db.Waits.Select(w => w.Id)), Client = c.Id, Session = s.Id });
			return 1;
		});
		a.MapPost("RemoveFromWaitingList", (int clientId, int waitingListId) => Db.Waits.RemoveAll(w => w.Id == waitingListId && w.Client == clientId) > 0);

		// Frees the place and refunds a deposit charge; the place goes to the next in the waiting list (a member is told by a notification that opens the booking).
		a.MapPost("LeavePublicEvent", (HttpContext x, int scheduleContentId, int clientId, int gymId) =>
		{
			var s = Db.Session(scheduleContentId); var c = H.Cl(x, clientId);
			var b = Db.Bookings.FirstOrDefault(k => k.Client == c?.Id && k.Session == scheduleContentId);
			if (s == null || s.Gym != gymId || b == null || s.Start <= DateTime.UtcNow) return false;
			Db.Bookings.Remove(b);
			if (b.Charge > 0) Db.Deposits.Add(new Deposit { Client = c.Id, Amount = b.Charge, Note = "Refund " + Db.Def(s.Def).Name, Date = DateTime.UtcNow });
			if (s.WaitingOthers > 0) { s.WaitingOthers--; s.Others++; }
			else if (Db.Waits.FirstOrDefault(w => w.Session == s.Id) is { } w)
				Db.Notify(w.Client, s.Gym, "A place is free", $"A place is free in {Db.Def(s.Def).Name} on {Db.Local(s.Gym, s.Start):dd.MM HH:mm}. Tap to book it.", $"scheduleContentId,{s.Id};");
			return true;
		});
	}

	/// <summary>Booking checks in the order of the app's result codes: class, profile, ban, waiver, already booked, full, limit, then membership or deposit.</summary>
	static int Join(HttpContext x, JoinBody b)
	{
		var s = Db.Session(b.ScheduleContentId);
		if (s == null) return 8;
		var d = Db.Def(s.Def); var g = Db.Gym(s.Gym);
		if (d == null || s.Cancelled || !d.BookOnline || DateTime.UtcNow.AddHours(g.HoursBefore) > s.Start
			|| g.DaysAhead > 0 && s.Start.Date > DateTime.UtcNow.AddDays(g.DaysAhead).Date) return 4;
		var c = H.Cl(x, b.ClientId);
		if (c == null) return 7;
		if (c.Ban) return 11;
		if (Db.NeedsWaiver(d, c)) return 9;
		if (Db.Bookings.Any(k => k.Client == c.Id && k.Session == s.Id)) return 3;
		if (Db.Attending(s) >= s.Max) return 2;
		if (Db.Group.MaxBookings > 0 && Db.Bookings.Count(k => k.Client == c.Id && Db.Session(k.Session).Start > DateTime.UtcNow) >= Db.Group.MaxBookings) return 10;
		var e = d.Equipment.FirstOrDefault(q => q.Id == b.ProductId);
		if (b.ProductId > 0 && (e == null || Db.ItemsLeft(s, e) <= 0)) return 4;
		double charge = 0;
		if (b.PaymentMethod == 1) { if (Db.ValidFor(c.Card, s) == null) return 5; }
		else
		{
			// On the spot: the price (and rental) is taken from the prepaid deposit.
			charge = d.Price + (e?.Price ?? 0);
			if (charge > 0 && Db.DepositOf(c.Id) < charge) return 6;
			if (charge > 0) Db.Deposits.Add(new Deposit { Client = c.Id, Amount = -charge, Note = d.Name, Date = DateTime.UtcNow });
		}
		Db.Bookings.Add(new Booking { Client = c.Id, Session = s.Id, Method = b.PaymentMethod, Product = e?.Id ?? 0, Charge = charge });
		Db.Waits.RemoveAll(w => w.Client == c.Id && w.Session == s.Id);
		return 1;
	}
}
