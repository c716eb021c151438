// Stand-in for the gym's web portal at BaseUrl: register (with email confirmation), password reset, waiver signing and files,
// membership purchase and payment cards (billing answers unpaid unless a test sets it), and its two JSON endpoints.
// Forms use GET, so a navigation to the action URL is a submit; after the work they redirect to the URL markers the app watches.
using System.Net;
using System.Security.Cryptography;

namespace FitCloudApi;

public class ForgotBody { public string Email { get; set; } public int GymID { get; set; } public string Namespace { get; set; } public string PortalVersion { get; set; } }
public class PayBody { public string Namespace { get; set; } public int GymID { get; set; } public int ClientId { get; set; } }

static class Portal
{
	public static void Map(WebApplication app)
	{
		app.MapGet("/", (HttpContext x) => Page("Customer portal", $"<p><a href=\"account/IndexV2?nameSpace={U(Db.Group.Namespace)}&gymId={Db.Group.MainGym}\">Sign in or register</a></p>"));
		app.MapGet("/account/IndexV2", (HttpContext x) =>
		{
			if (!Ns(x)) return Unknown();
			if (Q(x, "RegisterViewSuccess") == "true") return Page("Registration successful", "<p>We sent you an email: confirm your address, then log in in the app.</p>");
			if (Q(x, "registerView") == "true") return Register(x, null);
			return Page("Customer portal", $"<p>{E(Gym(x).Name)}</p><p>A booking ban is lifted at the reception desk.</p><p><a href=\"IndexV2?{Keep(x)}&registerView=true\">Create an account</a></p>");
		});
		app.MapGet("/account/Register", (HttpContext x) =>
		{
			if (!Ns(x)) return Unknown();
			string first = Q(x, "firstName"), last = Q(x, "lastName"), email = Q(x, "email"), pw = Q(x, "password");
			var err = first == "" || last == "" || email == "" ? "Fill in your name and email." : !email.Contains('@') ? "Enter a valid email."
				: pw.Length < 8 || !pw.Any(char.IsDigit) ? "The password needs at least 8 characters and a digit."
				: Db.Clients.Any(c => H.SameEmail(c.Email, email)) ? "This email is already registered." : null;
			if (err != null) return Register(x, err);
			var code = Code(); var card = Db.Next(Db.Clients.Select(c => c.Card));
			Db.Clients.Add(new Client
			{
				Id = Db.Next(Db.Clients.Select(c => c.Id)), Card = card, Group = Db.Next(Db.Clients.Select(c => c.Group)), Gym = Gym(x).Id, First = first, Last = last,
				Email = email.Trim(), Password = pw, Phone = Q(x, "phone"), Qr = $"FC-{card}", ConfirmCode = code
			});
			Db.Send(email, "Confirm your email", $"{H.Base(x)}account/ConfirmEmail?email={U(email)}&code={code}");
			return Go(x, $"account/IndexV2?{Keep(x)}&RegisterViewSuccess=true");
		});
		app.MapGet("/account/ConfirmEmail", (HttpContext x) =>
		{
			var c = Db.Clients.FirstOrDefault(c => H.SameEmail(c.Email, Q(x, "email")) && c.ConfirmCode != null && c.ConfirmCode == Q(x, "code"));
			if (c == null) return Page("Invalid link", "<p>This confirmation link is not valid.</p>");
			(c.Confirmed, c.ConfirmCode) = (true, null);
			return Page("Email confirmed", "<p>You can now log in in the app.</p>");
		});
		app.MapGet("/account/ResetPassword", (HttpContext x) =>
		{
			string email = Q(x, "email"), code = Q(x, "code"), pw = Q(x, "password");
			var c = Db.Clients.FirstOrDefault(c => H.SameEmail(c.Email, email) && c.ResetCode != null && c.ResetCode == code);
			if (c == null) return Page("Invalid link", "<p>This reset link is not valid.</p>");
			if (pw.Length >= 8 && pw.Any(char.IsDigit)) { (c.Password, c.ResetCode) = (pw, null); return Page("Password changed", "<p>Log in in the app with your new password.</p>"); }
			return Page("New password", (pw == "" ? "" : "<p class=\"error\">The password needs at least 8 characters and a digit.</p>")
				+ Form("ResetPassword", Hidden("email", email) + Hidden("code", code) + Field("password", "New password", "password"), "Save"));
		});
		// The raw body is read by the app: "Success" or "Email doesn't exist.".
		app.MapPost("/account/forgotpassword", (HttpContext x, ForgotBody b) =>
		{
			if (!string.Equals(b?.Namespace, Db.Group.Namespace, StringComparison.OrdinalIgnoreCase)) return Results.Text("Unknown portal.");
			var c = Db.Clients.FirstOrDefault(c => H.SameEmail(c.Email, b.Email));
			if (c == null) return Results.Text("Email doesn't exist.");
			c.ResetCode = Code();
			Db.Send(c.Email, "Reset your password", $"{H.Base(x)}account/ResetPassword?email={U(c.Email)}&code={c.ResetCode}");
			return Results.Text("Success");
		});

		app.MapGet("/waiver/embedregistration", (HttpContext x) => Ns(x) ? Waiver(x, null) : Unknown());
		app.MapGet("/waiver/sign", (HttpContext x) =>
		{
			if (!Ns(x)) return Unknown();
			var c = Db.Clients.FirstOrDefault(c => H.SameEmail(c.Email, Q(x, "email")));
			var err = c == null ? "No account uses this email." : Q(x, "fullName").Trim() == "" ? "Type your full name as signature." : Q(x, "agree") is "true" or "on" ? null : "Accept the waiver to sign it.";
			if (err != null) return Waiver(x, err);
			var w = new WaiverDoc { Id = Db.Next(Db.Waivers.Select(w => w.Id)), Client = c.Id, Gym = Gym(x).Id, Uploaded = DateTime.UtcNow };
			Db.Sign(w, c);
			w.Text += $"Signature: {Q(x, "fullName").Trim()}\n";
			Db.Waivers.Add(w);
			return Go(x, $"waiver/signed?{Keep(x)}&id={w.Id}");
		});
		app.MapGet("/waiver/signed", () => Page("Waiver signed", "<p>Thank you, your waiver is signed and saved to your account.</p>"));
		app.MapGet("/waiver/file/{container}/{fileName}", (string container, string fileName) =>
			Db.Waivers.FirstOrDefault(w => w.Container == container && w.FileName == fileName) is { } w ? Results.Text(w.Text, w.ContentType) : Results.NotFound());

		app.MapGet("/membership/PurchaseV2", (HttpContext x) =>
		{
			if (!Ns(x) || Client(x) is not { } c) return Unknown();
			var offers = string.Concat(Gym(x).Offers.Select((o, i) => $"<p><label><input type=\"radio\" name=\"offerId\" value=\"{o.Id}\"{(i == 0 ? " checked" : "")}> {E(o.Name)}: {o.Price:0.00} ({(o.Visits > 0 ? $"{o.Visits} visits, " : "")}{o.Days} days)</label></p>"));
			return Page("Buy a membership", $"<p>{E(c.First)} {E(c.Last)}, {E(Gym(x).Name)}</p>" + (offers == "" ? "<p>Nothing is for sale here.</p>" : Form("Pay", Carry(x) + offers, "Pay"))
				+ $"<p><a href=\"CancelPurchasev2?{Keep(x)}\">Cancel</a></p>");
		});
		app.MapGet("/membership/Pay", (HttpContext x) =>
		{
			var o = Gym(x).Offers.FirstOrDefault(o => o.Id.ToString() == Q(x, "offerId"));
			if (!Ns(x) || Client(x) is not { } c || o == null) return Unknown();
			if (!Db.BillingPaid) return Go(x, $"membership/CancelPurchasev2?{Keep(x)}&reason=payment-declined");
			var m = new Membership
			{
				Id = Db.Next(Db.Memberships.Select(m => m.Id)), Card = c.Card, Def = 100 + o.Id, Gym = Gym(x).Id, Name = o.Name, Visits = o.Visits, Price = o.Price,
				Paid = true, Start = Db.At(Gym(x).Id, 0, "00:00"), End = Db.At(Gym(x).Id, o.Days, "23:59")
			};
			Db.Memberships.Add(m);
			Db.Products.Add(new Product { Invoice = Db.Next(Db.Products.Select(p => p.Invoice)), Client = c.Id, Id = 900 + o.Id, Name = o.Name, Price = o.Price, Date = DateTime.UtcNow });
			return Go(x, $"membership/SuccessPurchasev2?{Keep(x)}&serviceId={m.Id}");
		});
		app.MapGet("/membership/SuccessPurchasev2", () => Page("Payment successful", "<p>Your membership is active.</p>"));
		app.MapGet("/membership/CancelPurchasev2", () => Page("Purchase not completed", "<p>No payment was taken.</p>"));

		app.MapGet("/membership/ChangePaymentMethodApp", (HttpContext x) =>
		{
			if (!Ns(x) || Client(x) is not { } c) return Unknown();
			var cards = string.Concat(Db.Cards.Where(p => p.Client == c.Id).Select(p => $"<li>{E(p.Name)} **** {E(p.Number[^4..])}{(p.Default ? " (default)" : "")}</li>"));
			return Page("Payment methods", $"<ul>{cards}</ul>" + Form("AddCard", Carry(x) + Field("cardNumber", "Card number") + Field("name", "Name on card")
				+ "<p><label><input type=\"checkbox\" name=\"makeDefault\" value=\"true\"> Use as default</label></p>", "Add card"));
		});
		app.MapGet("/membership/AddCard", (HttpContext x) =>
		{
			if (!Ns(x) || Client(x) is not { } c) return Unknown();
			if (!Db.BillingPaid) return Go(x, $"membership/ErrorAddCard?{Keep(x)}&reason=card-declined");
			var n = new string(Q(x, "cardNumber").Where(char.IsDigit).ToArray());
			if (n.Length is < 12 or > 19 || !Luhn(n)) return Go(x, $"membership/ErrorAddCard?{Keep(x)}&reason=invalid-card");
			var first = !Db.Cards.Any(p => p.Client == c.Id);
			if (first || Q(x, "makeDefault") == "true") Db.Cards.Where(p => p.Client == c.Id).ToList().ForEach(p => p.Default = false);
			Db.Cards.Add(new PayCard { Client = c.Id, Gym = Gym(x).Id, Number = n, Name = Q(x, "name"), Default = first || Q(x, "makeDefault") == "true" });
			return Go(x, $"membership/SuccessAddCard?{Keep(x)}");
		});
		app.MapGet("/membership/SuccessAddCard", () => Page("Card added", "<p>Your card is saved.</p>"));
		app.MapGet("/membership/ErrorAddCard", () => Page("Card not added", "<p>The card was declined.</p>"));
		app.MapPost("/membership/getpaymentmethods", (PayBody b) =>
			!string.Equals(b?.Namespace, Db.Group.Namespace, StringComparison.OrdinalIgnoreCase) ? Results.BadRequest()
			: Results.Json(Db.Cards.Where(p => p.Client == b.ClientId && p.Gym == b.GymID).OrderByDescending(p => p.Default)
				.Select(p => new { defaultPaymentMethod = p.Default, cardNumber = new string('*', p.Number.Length - 4) + p.Number[^4..], name = p.Name })));
	}

	static IResult Register(HttpContext x, string error) => Page("Create an account", Err(error) + Form("Register", Carry(x) + Field("firstName", "First name", "text", Q(x, "firstName"))
		+ Field("lastName", "Last name", "text", Q(x, "lastName")) + Field("email", "Email", "email", Q(x, "email")) + Field("phone", "Phone", "tel", Q(x, "phone"))
		+ Field("password", "Password", "password"), "Register"));
	static IResult Waiver(HttpContext x, string error) => Page(Gym(x).Waiver, Err(error)
		+ $"<p>I accept the rules of {E(Gym(x).Name)} and train at my own risk.</p>" + Form("sign", Carry(x) + Field("email", "Email", "email", Q(x, "email"))
		+ Field("fullName", "Full name (signature)", "text", Q(x, "fullName")) + "<p><label><input type=\"checkbox\" name=\"agree\" value=\"true\"> I agree</label></p>", "Sign"));

	static IResult Page(string title, string body) => Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{E(title)}</title></head><body><h1>{E(title)}</h1>{body}</body></html>", "text/html; charset=utf-8");
	static IResult Unknown() => Page("Page not found", "<p>This portal link is not valid.</p>");
	static IResult Go(HttpContext x, string to) => Results.Redirect(H.Base(x) + to);
	static string Form(string action, string inner, string button) => $"<form method=\"get\" action=\"{action}\">{inner}<button type=\"submit\">{button}</button></form>";
	static string Field(string name, string label, string type = "text", string value = "") => $"<p><label>{label} <input type=\"{type}\" name=\"{name}\" value=\"{E(value)}\"></label></p>";
	static string Hidden(string name, string value) => $"<input type=\"hidden\" name=\"{name}\" value=\"{E(value)}\">";
	static string Err(string e) => e == null ? "" : $"<p class=\"error\">{E(e)}</p>";
	static string Carry(HttpContext x) => Hidden("Namespace", Db.Group.Namespace) + Hidden("gymId", Gym(x).Id.ToString()) + (Q(x, "clientId") is var c && c != "" ? Hidden("clientId", c) : "");
	static string Keep(HttpContext x) => $"Namespace={U(Db.Group.Namespace)}&gymId={Gym(x).Id}" + (Q(x, "clientId") is var c && c != "" ? $"&clientId={U(c)}" : "");
	static string Q(HttpContext x, string key) => x.Request.Query[key].ToString();
	static bool Ns(HttpContext x) => string.Equals(Q(x, "Namespace"), Db.Group.Namespace, StringComparison.OrdinalIgnoreCase);
	static Gym Gym(HttpContext x) => Db.Gym(int.TryParse(Q(x, "gymId"), out var g) ? g : 0) ?? Db.Gym(Db.Group.MainGym);
	static Client Client(HttpContext x) => Db.Clients.FirstOrDefault(c => c.Id.ToString() == Q(x, "clientId"));
	static string E(string s) => WebUtility.HtmlEncode(s ?? "");
	static string U(string s) => Uri.EscapeDataString(s ?? "");
	static string Code() => Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
	static bool Luhn(string n) => n.Reverse().Select((ch, i) => (ch - '0') * (i % 2 == 1 ? 2 : 1)).Sum(d => d > 9 ? d - 9 : d) % 10 == 0;
}
