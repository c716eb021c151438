using System.Linq;
using CommunityToolkit.Maui.Core.Extensions;
using ElroTor.Controllers.APIs;
using ElroTor.Models;
using ElroTor.ViewModels;
using ElroTor.Views.Tools.Clinics;
using ElroTor.Resources.Language;
using Mopups.Services;
using CommunityToolkit.Maui.Views;
using System.Collections.ObjectModel;
using System.Diagnostics;
using ElroTor.Views.Settings;

namespace ElroTor.Views.CustomControls;

public partial class SelectPeriod : ContentPage
{
    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // Selectable range runs from today's date to one month ahead; the maximum keeps the
        // current time of day while the minimum is cut to midnight.
        vSuggestDates.MaximumDate = DateTime.Now.AddMonths(1);
        vSuggestDates.MinimumDate = DateTime.Now.Date;
        if (vSuggestDates.MinimumDate.Date == vSuggestDates.MinimumDate.Date)
        {
            vSuggestDates.SelectedDates.Clear();
        }
    }

    /// <summary>
    /// Shows the clear option whenever at least one day is picked, then rebuilds the calendar's day
    /// list so marked days redraw.
    /// </summary>
    private void OnSelectionChanged(object sender, EventArgs e)
    {
        if (vSuggestDates.SelectedDates.Count > 0) { lTopBorrar.IsVisible = true; }
        else { lTopBorrar.IsVisible = false; }
        List<DayModel> liTemp = new();

        // Assumes DataSource is an ObservableCollection of DayModel; any other collection type
        // makes this cast throw.
        foreach (var day in ((ObservableCollection<DayModel>)(vSuggestDates.DataSource)))
        {
            // A day with no mark yet takes its mark from the selection; a day already marked
            // either way is reset to unmarked.
            if (day.IsMarked == null)
            {
                if (vSuggestDates.SelectedDates.Contains(day.Date)) { day.IsMarked = true; }
                else { day.IsMarked = false; }
            }
            else
            {
                day.IsMarked = false;
            }
            liTemp.Add(day);
            Debug.WriteLine("+++calendar: " + day.Date.ToString() + " IsMarked " + day.IsMarked);
            // Indexes 14 and 25 throw if the calendar holds 25 or fewer days.
            Debug.WriteLine("+++IsMarked day[0] " + (((ObservableCollection<DayModel>)vSuggestDates.DataSource))[0].IsMarked +
                " day[14] " + (((ObservableCollection<DayModel>)vSuggestDates.DataSource))[14].IsMarked +
                " day[25] " + (((ObservableCollection<DayModel>)vSuggestDates.DataSource))[25].IsMarked);
        }
        // Assign beck the itemSource
        var tempList = vSuggestDates.DataSource.Select(b => new { b.Date, b.IsMarked }).ToList();
        // Fresh DayModel copies are built so the control receives new item instances rather than
        // the edited ones.
        liTemp.Clear();
        for (int i = 0; i < vSuggestDates.DataSource.Count; i++)
        {
            liTemp.Add(new DayModel() { Date = tempList[i].Date, DataSet = vSuggestDates.DataSource[i].DataSet, ForceTouchDisplay = vSuggestDates.DataSource[i].ForceTouchDisplay, IsCurrentMonth = vSuggestDates.DataSource[i].IsCurrentMonth, IsMarked = tempList[i].IsMarked });
            vSuggestDates.DataSource[i].IsMarked = false;
            vSuggestDates.DataSource[i].IsMarked = tempList[i].IsMarked;
        }
        // Replacing the collection outright makes the calendar reload every day cell.
        vSuggestDates.DataSource.Clear();
        vSuggestDates.DataSource = new ObservableCollection<DayModel>(liTemp);
    }
}
