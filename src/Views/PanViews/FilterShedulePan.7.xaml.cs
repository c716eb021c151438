using ElroTor.Models;
using ElroTor.Models.Gym;
using ElroTor.ViewModels;
using Microsoft.Maui.Controls;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan : ContentPage
{
    public FilterShedulePan(ClassesViewModel viewModel, GymClassFilterModel filter)
	{
		InitializeComponent();
        // The view model is a shared singleton, so values set here persist across panel openings.
        BindingContext = ScheduleFilterViewModel.Instance;
        ScheduleFilterViewModel.Instance.ParentViewModel = viewModel;
        
        viewModel.CurrentDateDisplay = $"{viewModel.CurrentDate.Day} {ScheduleFilterViewModel.Instance.MonthName(viewModel.CurrentDate.Month)}, {viewModel.CurrentDate.Year}";
        
        ScheduleFilterViewModel.Instance.ClassName = filter.ClassName;
        // The filter stores "all" for no status restriction, while the panel uses an empty string.
        ScheduleFilterViewModel.Instance.ClassStatus = filter.ClassStatus == "all" ? "" : filter.ClassStatus;
        ScheduleFilterViewModel.Instance.SelectedClassRating = filter.ClassRating;
        // Marks each instructor as selected when its Id appears in the applied filter, so the
        // panel opens showing the current choice. Instructors outside the shared list are ignored.
        ScheduleFilterViewModel.Instance.Instructors = ScheduleFilterViewModel.Instance.Instructors.Select(s => { s.IsSelected = filter.Instructors.Select(s => s.Id).Contains(s.Id); return s; }).ToList();
    }
}
