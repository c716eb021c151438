namespace ElroTor.Views.CustomControls.ScheduleWidget;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core.Extensions;
using ElroTor.Helpers;
using ElroTor.Models;
using Statics = ElroTor.Statics;

public partial class ScheduleWidget : ContentView
{
	public ScheduleWidget()
	{
		this.InitializeComponent();
	}

	private static void OnScheduleContnetPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
	{
		var control = (ScheduleWidget)bindable;
		if (newvalue != null && control != null)
		{
			var value = (IEnumerable<ReservationModel>)newvalue;
			// An empty collection never calls Fill; it clears the rows and blocks already shown.
			if (value.Any())
			{
				control.Fill();
			}
			else
			{
				control.mainVs.Children.Clear();
				control.mainG.Children.Clear();
			}
		}
	}

	public IEnumerable<ReservationModel> ScheduleContnet
	{
		get => (IEnumerable<ReservationModel>)GetValue(ScheduleContnetProperty);
		set => SetValue(ScheduleContnetProperty, value);
	}

	public static readonly BindableProperty ScheduleContnetProperty =
	   BindableProperty.Create("ScheduleContnet", typeof(IEnumerable<ReservationModel>), typeof(ScheduleWidget), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnScheduleContnetPropertyChanged);

	private DateTime? _firstHour;
	private DateTime? _lastHour;

	private async void Fill()
	{
		if (!Statics.NewHome)
		{
			return;
		}

		await this.FillLines();
	}

	private async Task FillLines()
	{
		this.mainVs.Children.Clear();

		var sch = this.ScheduleContnet.OrderBy(x => x.Date);

		var f = sch.FirstOrDefault();
		var l = sch.MaxBy(x => x.DateEnd);
		if (f == null)
		{
			return;
		}

		this._firstHour = UtcToLocalTime.GetLocal(f.Date);
		this._lastHour = UtcToLocalTime.GetLocal(l.DateEnd);

		// The loop includes the last hour. A span from 9:15 to 11:30 gives rows for 9, 10 and 11.
		for (var i = this._firstHour.Value.Hour; i < this._lastHour.Value.Hour + 1; i++)
		{
			this.mainVs.Children.Add(new ScheduleWidgetItem(DateTime.Now.Date.AddHours(i)));
		}

		await this.FillContent();
	}

	private async Task FillContent()
	{
		// Width is read only after the delay, because a MAUI view reports -1 before its first
		// layout. The blocks are cleared after it, so of two runs within the delay the later
		// one replaces the earlier one's blocks.
		await Task.Delay(1000);
		this.mainG.Children.Clear();
		var w = this.mainG.Width;
		ReservationModel prevContent = null;
		double leftOffset = 0;
		var sorted = this.ScheduleContnet.OrderBy(x => x.Date);
		foreach (var content in sorted)
		{
			// Measured from the top of the first hour, as the hour rows and the time line are.
			var ustartDuration = UtcToLocalTime.GetLocal(content.Date) - this._firstHour.Value.Date.AddHours(this._firstHour.Value.Hour);
			// The scale is 70 px per hour. A 90-minute booking is 105 px tall.
			var pixles = 70d / 60d;
			var uTop = pixles * ustartDuration.TotalMinutes;
			var uDuration = content.DateEnd - content.Date;
			var uHeight = uDuration.TotalMinutes * pixles;

			var uWidth = w / sorted.Count(x => x.Date.Hour == content.Date.Hour);
			// leftOffset becomes the left offset of bookings that share a start hour, so they sit
			// side by side. It is reset to 0 for the first booking and whenever the hour changes.
			// With w = 300 and three bookings at 9:xx, each is 100 wide at offsets 0, 100 and 200.
			leftOffset += uWidth;

			if (prevContent == null)
			{
				leftOffset = 0;
			}
			else
			{
				if (prevContent.Date.Hour != content.Date.Hour)
				{
					leftOffset = 0;
				}
			}

			this.mainG.Children.Add(new ScheduleWidgetContent(content, new Thickness(leftOffset, uTop, 0, 0), uHeight, uWidth));

			prevContent = content;
		}

		this.MoveTimeLine();
	}

	private void MoveTimeLine()
	{
		this.lNow.Text = DateTime.Now.ToString("t");
		// The marker is measured from the top of the first hour, with minutes dropped. Before that
		// hour, the marker is not moved.
		var durarion = DateTime.Now - new DateTime(this._firstHour.Value.Year, this._firstHour.Value.Month, this._firstHour.Value.Day, this._firstHour.Value.Hour, 0, 0);
		if (durarion.TotalMinutes < 0)
		{
			return;
		}

		var px = 70d / 60d;
		var top = px * durarion.TotalMinutes;
		this.lineG.Margin = new Thickness(0, top, 0, 0);
	}
}
