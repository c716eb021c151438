/*
 * Loads one client's history for the month that contains SelectedDay: memberships, plus visits and
 * product purchases merged into one list grouped by day, and a chart of visits for the year. Show
 * turns loading on and does the first load. After that, each SelectedDay change or Refresh runs
 * FillSubsAndVisits again. A SemaphoreSlim makes those runs take turns, because they share the
 * month window fields and replace the bound collections. The chart is fetched again only when the
 * year changes, so the old-value argument decides whether it reloads.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Infrastructure;
using ElroTor.Models;
using ElroTor.Services;

namespace ElroTor.ViewModels
{
	public partial class HistoryViewModel : ObservableObject
	{
		#region propoerties

		[ObservableProperty]
		private ObservableCollection<MembershipModel> memberships;

		[ObservableProperty]
		private ObservableCollection<VisitProductsModel> visitProducts;

		[ObservableProperty]
		private bool isHasVisit = true;

		[ObservableProperty]
		private bool isHasMembership = true;

		/// <summary>
		/// Holds one count per item that the monthly chart call returns, in the order they are
		/// returned.
		/// </summary>
		[ObservableProperty]
		private List<int> chartsValue;

		[ObservableProperty]
		private DateTime selectedDay;

		[ObservableProperty]
		private bool loading;
		
		[ObservableProperty]
		private bool isRefreshing;

		[ObservableProperty]
		private bool noInternet;

		/// <summary>
		/// Stays false until Show runs, so SelectedDay changes before then, including the one in
		/// the constructor, load nothing.
		/// </summary>
		[ObservableProperty]
		private bool showed;

		[ObservableProperty]
		private bool isMembership;

		private readonly Api _api;
		private bool _loaded;

		private DateTime _startDate;
		private DateTime _endDate;
		private readonly SemaphoreSlim _fill = new(1, 1);

		#endregion

		#region shell
		public HistoryViewModel()
		{
			SelectedDay = DateTime.UtcNow;
			_api = ServiceProvider.GetService<Api>();
		}

		partial void OnSelectedDayChanged(DateTime oldValue, DateTime newValue)
		{
			if (Showed)
				FillSubsAndVisits(oldValue, newValue);
		}

		public async Task FillSubsAndVisitisAsync(DateTime oldValue, DateTime newValue)
		{
			FillSubsAndVisits(oldValue, newValue);
			await Task.Delay(0);
		}

		/// <summary>
		/// Runs on each SelectedDay change once Showed is set; async void, so callers cannot await
		/// the loads. A second change waits for a load still in progress, so the month window and
		/// the lists are not shared between two runs.
		/// </summary>
		private async void FillSubsAndVisits(DateTime oldValue, DateTime newValue)
		{
			await _fill.WaitAsync();
			// The window runs from the first of the selected month to one second before the first
			// of the next month. AddMonths makes December roll over to January of the next year,
			// and both bounds pass through UtcToLocalTime.GetUtc.
			_startDate = UtcToLocalTime.GetUtc(new DateTime(SelectedDay.Year, SelectedDay.Month, 1));
			_endDate = UtcToLocalTime.GetUtc(new DateTime(SelectedDay.AddMonths(1).Year, SelectedDay.AddMonths(1).Month, 1)).AddSeconds(-1);

			NoInternet = false;

			if (await App.CheckInternet(true))
			{
				Loading = true;
				await GetMemberships();
				await GetVisitsAndServices();
				// Show and Refresh pass year 1999 as the old value, so they reload the chart
				// whenever SelectedDay falls in any other year.
				if (oldValue.Year != newValue.Year)
				{
					await FillVisitsChart();
				}
				Loading = false;
			}
			else
			{
				NoInternet = true;
			}

			IsRefreshing = false;
			_fill.Release();
		}

		private async Task GetMemberships()
		{
			// Stays true during the fetch and is set from the result afterwards.
			IsHasMembership = true;
			Memberships = [];

			var memberShipRes = await _api.Membership.GetPassMemberhips(Statics.UserInfo.CardID, _startDate, _endDate);
			if (memberShipRes != null)
			{
				Memberships = memberShipRes.ToObservableCollection();
			}
			else
			{
				// A null result sets NoInternet even though the connection check passed, and the
				// list stays empty.
				NoInternet = true;
			}

			IsHasMembership = Memberships.Any();
		}

		private async Task GetVisitsAndServices()
		{
			IsHasVisit = true;
			VisitProducts = [];

			var visitResult = await _api.Visit.GetVisitsByClientId(
				Statics.UserInfo.ClientID, _startDate, _endDate);

			var productResult = await _api.Product.GetProductsByClientId(
				Statics.UserInfo.ClientID, _startDate, _endDate);

			// Both results must be present; if either one is null, no visits or products are
			// shown.
			if (visitResult != null && productResult != null)
			{
				VisitProducts = [];
				List<VisitProductsModel> temp = [];

				visitResult.ForEach(y =>
				{
					temp.Add(new VisitProductsModel(
						"\ue0c8",
						y.GymName,
						LocalizationHelper.GetText("Visit"),
						y.VisitName,
						UtcToLocalTime.GetLocal(y.TimeEnter),
						false, false));
				});

				productResult.ForEach(y =>
				{
					temp.Add(new VisitProductsModel(
					"\uF69D",
						y.ProductName,
						LocalizationHelper.GetText("Product"),
						y.QuantityText,
						UtcToLocalTime.GetLocal(y.Date),
						true, false));
				});

				// Sorting newest first keeps each day's entries next to each other for the day
				// markers below.
				temp = [.. temp.OrderByDescending(y => y.Date)];

				// With this sentinel, the first entry opens a day group unless it falls on this
				// same day.
				DateTime tempDate = new(1999, 1, 1);
				for (int i = 0; i < temp.Count; i++)
				{
					// For items on days A, A, B: index 0 gets IsDate; at index 2, index 1 gets
					// IsLast and index 2 gets IsDate; after the loop, index 2 also gets IsLast.
					if (temp[i].Date.Date != tempDate.Date)
					{
						if (i > 0)
						{
							VisitProductsModel lastOfDay = temp[i - 1];
							if (lastOfDay != null)
								lastOfDay.IsLast = true;
						}

						temp[i].IsDate = true;
						tempDate = temp[i].Date;
					}
				}

				// Closes the final day, which the loop never reaches a next day for.
				if (temp.Count > 0)
				{
					VisitProductsModel lastOfDay = temp[^1];
					if (lastOfDay != null)
						lastOfDay.IsLast = true;
				}

				VisitProducts = temp.ToObservableCollection();
			}
			else
			{
				NoInternet = true;
			}

			IsHasVisit = VisitProducts.Any();
		}

		private async Task FillVisitsChart()
		{
			var chartResult = await _api.Visit.GetMonthlyVisitsByClientId(Statics.UserInfo.ClientID, SelectedDay.Year);
			if (chartResult != null)
			{
				// On a null result, the previous chart values stay in place.
				ChartsValue = [.. chartResult.Select(x => x.VisitsCount)];
			}
			else
			{
				NoInternet = true;
			}
		}
		#endregion

		#region Commands
		[RelayCommand]
		async Task Show()
		{
			Showed = true;
			// Later calls only turn loading on for day changes; _loaded is set once
			// FillSubsAndVisitisAsync returns.
			if (_loaded)
				return;
			await FillSubsAndVisitisAsync(new DateTime(1999, 1, 1), DateTime.UtcNow);
			_loaded = true;
		}

		[RelayCommand]
		async Task Refresh()
		{
			// FillSubsAndVisits sets this back to false when it finishes.
			IsRefreshing = true;
			await FillSubsAndVisitisAsync(new DateTime(1999, 1, 1), SelectedDay);
		}
		#endregion
	}
}
