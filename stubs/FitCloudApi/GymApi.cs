// Stand-in for the back end's gym, membership, deposit, QR, visit and product endpoints.
using System.Security.Cryptography;
using System.Text;

namespace FitCloudApi;

static class GymApi
{
	static readonly byte[] QrKey = RandomNumberGenerator.GetBytes(32);

	public static void Map(RouteGroupBuilder a)
	{
		a.MapGet("GetGeneralInfo", (HttpContext x) => new { subscriptionId = Db.Group.SubscriptionId, @namespace = Db.Group.Namespace, baseUrl = H.Base(x), gymId = Db.Group.MainGym });
		// The caller's home gym with the group's settings; timeZoneKey comes after timeZoneId because the app's key setter overwrites the id.
		a.MapGet("GetGymInfo", (HttpContext x) =>
		{
			var g = Db.Gym(H.Me(x).Gym) ?? Db.Gym(Db.Group.MainGym); var q = Db.Group;
			return new
			{
				gymId = g.Id, gymName = g.Name, showVisitsAndProducts = true, customersPortalShowWaiverInfo = true, customersPortalQRCode = true, timeZone = g.TimeZone,
				timeZoneId = g.TimeZoneId, timeZoneKey = g.TimeZoneKey, sgApiKey = q.SgApiKey, currency = g.Currency, customersPortalFreezeRequest = q.FreezeRequests,
				customersPortalFreezeRequestPolicy = q.FreezePolicy, freezeMembershipFee = q.FreezeFee, customersPortalMaxFreezeMonths = q.MaxFreezeMonths, accessControlCloudQR = g.CloudQr
			};
		});
		a.MapGet("GetGyms", () => Db.Gyms.Select(g => new { gymId = g.Id, gymName = g.Name, hasPaymentMethods = g.Payments }));
		a.MapGet("GetAreasByGymId", (int gymId) => Db.Gym(gymId) is { } g
			// AreaModel's property is spelled with a Cyrillic "а" (U+0430): a Latin key would not bind.
			? Results.Json(g.Areas.Select(r => new Dictionary<string, object> { ["are\u0430Id"] = r.Id, ["name"] = r.Name, ["gymID"] = g.Id }))
			: Results.NotFound());
		a.MapGet("GetInstructorsByGymId", (int gymId) => Db.Gym(gymId) is { } g ? Results.Json(g.Instructors.Select(Ins)) : Results.NotFound());
		a.MapGet("GetInstructorsBySubscriptionId", () => Db.Gyms.SelectMany(g => g.Instructors).Select(Ins));
		a.MapGet("GetClassBookingSettings", (int gymId) => Db.Gym(gymId) is { } g
			? Results.Json(new { showInstructorCustomersPortal = g.ShowInstructors, showCapacityCustomersPortal = g.ShowCapacity, daysAheadBooking = g.DaysAhead, hoursBeforeBooking = g.HoursBefore })
			: Results.NotFound());
		a.MapGet("HasMembershipForSale", (int gymId) => Db.Gym(gymId)?.Offers.Length > 0);

		a.MapGet("GetMemberships", (HttpContext x, int cardId) => Mems(x, cardId, m => Db.Owns(m, cardId) && m.Start <= DateTime.UtcNow && DateTime.UtcNow <= m.End));
		a.MapGet("GetFutureMemberships", (HttpContext x, int cardId) => Mems(x, cardId, m => m.Card == cardId && m.Start > DateTime.UtcNow));
		a.MapGet("GetPassMemberhips", (HttpContext x, int cardId, string dateStart, string dateEnd) =>
			Mems(x, cardId, m => m.Card == cardId && m.Start <= DateTime.UtcNow && m.Start <= H.D(dateEnd) && m.End >= H.D(dateStart)));
		a.MapGet("GetSharedMembershipByClientId", (HttpContext x, int cardId) => Mems(x, cardId, m => m.Card != cardId && m.SharedWith.Contains(cardId)));
		a.MapGet("GetTotalDepositByClientId", (HttpContext x, int clientId) => H.Cl(x, clientId) is { } c ? Db.DepositOf(c.Id) : 0);

		// Dynamic entry code: signed from client, card, membership, gym and the client's day, so it is the same all that day and checkable at the door.
		a.MapGet("GenerateQRCode", (HttpContext x, int clientId, int cardId, int serviceId, int serviceDefinitionId, string clientZeroUtcDate, int gymId) =>
		{
			var c = H.Cl(x, clientId); var m = Db.Memberships.FirstOrDefault(m => m.Id == serviceId && Db.Owns(m, cardId));
			if (c == null || c.Card != cardId || m == null || m.Def != serviceDefinitionId) return Results.NotFound();
			if (!m.Paid || m.Frozen || m.End < DateTime.UtcNow) return Results.Text("Membership is not valid.", statusCode: 409);
			var day = H.D(clientZeroUtcDate);
			var payload = $"FCQR:{clientId}:{cardId}:{serviceId}:{gymId}:{day:yyyyMMddHHmm}";
			var sig = Convert.ToHexString(HMACSHA256.HashData(QrKey, Encoding.UTF8.GetBytes(payload)))[..12];
			return Results.Json(new { qRCode = $"{payload}:{sig}", hasActiveVisit = Active(c.Id, serviceId, gymId), hasReachedMaxVisits = m.Visits > 0 && Db.VisitsLeft(m) == 0 });
		});
		a.MapGet("CheckClientHasActiveVisit", (HttpContext x, int clientId, int serviceId, int gymId) => H.Cl(x, clientId) is { } c && Active(c.Id, serviceId, gymId));

		a.MapGet("GetProductsByClientId", (HttpContext x, int clientId, string dateStart, string dateEnd) => H.Cl(x, clientId) is { } c
			? Results.Json(Db.Products.Where(p => p.Client == c.Id && p.Date >= H.D(dateStart) && p.Date <= H.D(dateEnd)).OrderByDescending(p => p.Date).Select(p => new
			{
				invoiceID = p.Invoice, productID = p.Id, productName = p.Name, date = p.Date, priceSell = p.Price, priceBuy = 0.0, totalPrice = Math.Round(p.Price * p.Amount, 2),
				totalPriceDelivery = 0.0, amount = p.Amount, paid = p.Paid, voucher = false
			}))
			: Results.NotFound());
		a.MapGet("GetVisitsByClientId", (HttpContext x, int clientId, string dateStart, string dateEnd) => H.Cl(x, clientId) is { } c
			? Results.Json(Db.Visits.Where(v => v.Client == c.Id && v.Enter >= H.D(dateStart) && v.Enter <= H.D(dateEnd)).OrderByDescending(v => v.Enter).Select(Vis))
			: Results.NotFound());
		a.MapGet("GetLastVisitByClientId", (HttpContext x, int clientId) =>
			Results.Json(Db.Visits.Where(v => v.Client == H.Cl(x, clientId)?.Id && v.Enter <= DateTime.UtcNow).OrderByDescending(v => v.Enter).Select(Vis).FirstOrDefault()));
		// Twelve rows, January to December, counted by the gym's local month.
		a.MapGet("GetMonthlyVisitsByClientId", (HttpContext x, int clientId, int year) => H.Cl(x, clientId) is { } c
			? Results.Json(Enumerable.Range(1, 12).Select(mo => new
			{
				monthNumber = mo, visitsCount = Db.Visits.Count(v => v.Client == c.Id && Db.Local(v.Gym, v.Enter) is var l && l.Year == year && l.Month == mo)
			}))
			: Results.NotFound());
	}

	static object Ins(Instructor i) => new { name = i.Name, userID = i.Id };
	static object Vis(Visit v) => new
	{
		visitID = v.Id, visitName = Db.Memberships.FirstOrDefault(m => m.Id == v.Membership)?.Name ?? "Single visit", timeEnter = v.Enter, timeLeft = v.Left, gymName = Db.Gym(v.Gym)?.Name
	};
	static bool Active(int client, int service, int gym) => Db.Visits.Any(v => v.Client == client && v.Membership == service && v.Gym == gym && v.Left == null);
	static IResult Mems(HttpContext x, int card, Func<Membership, bool> which) => H.ByCard(x, card) == null ? Results.NotFound()
		: Results.Json(Db.Memberships.Where(which).OrderBy(m => m.Start).ThenBy(m => m.End).Select(m => H.Mem(m, card)));
}
