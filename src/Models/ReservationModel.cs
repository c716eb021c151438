/*
 * Holds one bookable event or class as observable properties for data binding, and derives display
 * state from them as they are set. Change handlers recompute the IsPass flag, the background color
 * and the instructor lists. Several handlers also call SetSettings, which loads the settings for
 * GymId and fills the visibility flags, the days-ahead notice and the booking cutoff hours.
 * Because these values are derived inside handlers, the result can depend on the order in which
 * properties are assigned. The ExplorEvent command checks the client's ban and the booking rules
 * before it navigates to the event view with this instance.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Helpers;
using ElroTor.Services;
using ElroTor.ViewModels;

namespace ElroTor.Models;
using Resources = ElroTor.Services.Resources;

public partial class ReservationModel : ObservableObject
{

    [ObservableProperty]
    private int id;
    [ObservableProperty]
    private int publicEventID;
    [ObservableProperty]
    private int gymId;
    [ObservableProperty]
    [NotNull]
    private string? title;
    [ObservableProperty]
    [NotNull]
    private string? name;
    [ObservableProperty]
    private DateTime date;
    [ObservableProperty]
    private DateTime dateEnd;
    [ObservableProperty]
    [NotNull]
    private string? publicEventColor;
    /// <summary>
    /// Starts as the localized "NotSet" text, so a view shows a placeholder until an area is
    /// assigned.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private string? areaName = LocalizationHelper.GetText("NotSet");
    [ObservableProperty]
    private int areaID;
    [ObservableProperty]
    [NotNull]
    private string? instructorID;
    [ObservableProperty]
    [NotNull]
    private string? instructorIDs;
    [ObservableProperty]
    private int peopleAttending;
    [ObservableProperty]
    private int maxClients;
    /// <summary>
    /// Starts as the same "NotSet" text that OnInstructorNameChanged compares against to skip
    /// building the instructor list.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private string? instructorName = LocalizationHelper.GetText("NotSet");
    [ObservableProperty]
    [NotNull]
    private string? publicEventDescription = "";
    [ObservableProperty]
    [NotNull]
    private string? description = "";
    [ObservableProperty]
    [NotNull]
    private string? coverPhotoURL;
    [ObservableProperty]
    private bool bookOnline;
    [ObservableProperty]
    private bool waitingList;
    [ObservableProperty]
    private int waitingListID;
    [ObservableProperty]
    private bool hideInstructorOnline;
    [ObservableProperty]
    private int waitingPeopleCount;
    [ObservableProperty]
    [NotNull]
    private string? gymName;
    [ObservableProperty]
    private bool isPass;
    [ObservableProperty]
    [NotNull]
    private Color? backColor = Resources.Get<Color>("Primary");
    [ObservableProperty]
    private bool isSelected = false;
    [ObservableProperty]
    private bool notifyInstructor;
    [ObservableProperty]
    [NotNull]
    private ObservableCollection<FilterModel>? instructorsView;
    [ObservableProperty]
    private bool isMoreInstructor;
    [ObservableProperty]
    private bool hideParticipant = true;
    [ObservableProperty]
    private bool isPublicView;
    [ObservableProperty]
    [NotNull]
    private string? productName;
    [ObservableProperty]
    private int classID;
    [ObservableProperty]
    private bool isClass;
    [ObservableProperty]
    private bool cancelled;
    [ObservableProperty]
    private bool showColor;
    [ObservableProperty]
    private List<string>? instructorsId;
    [ObservableProperty]
    private bool getSettings;
    [ObservableProperty]
    private bool isTimeHasTT;
    [ObservableProperty]
    private bool isDayAhead;
    [ObservableProperty]
    [NotNull]
    private string? aheadText;
    [ObservableProperty]
    private int hoursBeforeBooking;
    [ObservableProperty]
    private bool isNext;

    /// <summary>
    /// ShowColor is turned on only under the light theme. In developer mode the gym settings are
    /// not loaded here.
    /// </summary>
    public ReservationModel()
    {
        if (Application.Current.UserAppTheme == AppTheme.Light)
        {
            ShowColor = true;
        }

        if (Statics.IsDeveloperMode)
            return;

        SetSettings();
    }

    partial void OnGymIdChanged(int value)
    {
        SetSettings();
    }
    /// <summary>
    /// IsPass is true when the event starts before now plus HoursBeforeBooking. For example, with 2
    /// hours and an event 1 hour away, it becomes true. IsTimeHasTT checks whether the culture's
    /// short time format shows AM or PM.
    /// </summary>
    partial void OnDateChanged(DateTime value)
    {
        SetSettings();
        IsPass = DateTime.UtcNow.AddHours(HoursBeforeBooking) > value;

        string t = value.ToString("t");
        IsTimeHasTT = t.Contains("AM") || t.Contains("PM");
    }
    /// <summary>
    /// Applies the event color only while the event is neither IsPass nor Cancelled. If either is
    /// set later, its own handler switches BackColor to gray.
    /// </summary>
    partial void OnPublicEventColorChanged(string? value)
    {
        if (!String.IsNullOrWhiteSpace(value) && !IsPass && !Cancelled)
        {
            if (IsForRightColor(Color.FromArgb(value)))
            {
                BackColor = Color.FromArgb(value);
            }
        }
    }
    /// <summary>
    /// Appends to InstructorsId and never clears it, so each new non-empty value adds another
    /// entry.
    /// </summary>
    partial void OnInstructorIDChanged(string? value)
    {
        InstructorsId ??= [];

        if (!string.IsNullOrEmpty(value))
        {
            InstructorsId.Add(value);
        }
    }
    /// <summary>
    /// Splits on commas and skips empty pieces, so "a,,b" adds "a" and "b". A value without a comma
    /// is added whole.
    /// </summary>
    partial void OnInstructorIDsChanged(string? value)
    {
        InstructorsId ??= [];

        if (!string.IsNullOrEmpty(value))
        {
            if (value.Contains(','))
            {
                foreach (var id in value.Split(','))
                {
                    if(!String.IsNullOrEmpty(id))
                    {
                        InstructorsId.Add(id);
                    }
                }
            }
            else
            {
                InstructorsId.Add(value);
            }
        }
    }
    /// <summary>
    /// Builds InstructorsView only for comma-separated names that differ from the "NotSet" text. A
    /// single name leaves the view and IsMoreInstructor untouched.
    /// </summary>
    partial void OnInstructorNameChanged(string? value)
    {
        if (value != LocalizationHelper.GetText("NotSet"))
        {
            if (value?.Contains(',') ?? false)
            {
                InstructorsView = [];
                value.Split(',').ToList().ForEach(x =>
                {
                    InstructorsView.Add(new("-99", typeof(string), x, ""));
                });
                IsMoreInstructor = true;
            }
        }
    }
    partial void OnHideInstructorOnlineChanged(bool value)
    {
        if (Statics.IsDeveloperMode)
            return;

        SetSettings();
    }
    partial void OnIsPassChanged(bool value)
    {
        if (value)
        {
            BackColor = Resources.Get<Color>("Gray900");
        }
    }
    /// <summary>
    /// Assigning BackColor inside its own handler calls the handler again only if the value
    /// differs. The second pass assigns the same color, so it stops there.
    /// </summary>
    partial void OnBackColorChanged(Color oldValue, Color newValue)
    {
        if (IsPass || Cancelled)
            BackColor = Resources.Get<Color>("Gray900");
        else if (!String.IsNullOrWhiteSpace(PublicEventColor) && IsForRightColor(Color.FromArgb(PublicEventColor)))
            BackColor = Color.FromArgb(PublicEventColor);
    }
    partial void OnIsPublicViewChanged(bool value)
    {
        if (value)
        {
            SetSettings();
        }
    }
    partial void OnClassIDChanged(int value)
    {
        IsClass = value > 0;
    }
    partial void OnCancelledChanged(bool value)
    {
        if (value)
        {
            BackColor = Resources.Get<Color>("Gray900");
        }
    }
    /// <summary>
    /// Keeps IsPass in step with the cutoff that SetSettings loads from the gym settings.
    /// </summary>
    partial void OnHoursBeforeBookingChanged(int value)
    {
        IsPass = DateTime.UtcNow.AddHours(value) > Date;
    }
    /// <summary>
    /// The generated ExplorEventCommand runs this. Each check returns early, so navigation happens
    /// only for a client who is not banned and an event that can be booked.
    /// </summary>
    [RelayCommand]
    async Task ExplorEvent()
    {
        if (await Statics.IsClientBaned())
        {
            // Opens the account page in the browser only when the user confirms the dialog and the
            // general info is available.
            if (await ShowDialog.Show(LocalizationHelper.GetText("BannedTiitle"), LocalizationHelper.GetText("BannedText"), ShowDialog.Type.Info, LocalizationHelper.GetText("Unban")))
            {
                var general = await Statics.GetGeneralInfo();
                if (general != null)
                {
                    await Launcher.Default.OpenAsync($"{general.BaseUrl}account/IndexV2?Namespace={general.Namespace}&gymId={general.GymId}");
                }
            }
            return;
        }

        if (!BookOnline && IsPublicView)
        {
            _ = await ShowDialog.Show
            (
                LocalizationHelper.GetText("CantBookThisEventTitle"),
                LocalizationHelper.GetText("CantBookThisEventText"),
                ShowDialog.Type.Info,
                "OK"
            );
            return;
        }

        // Recomputes IsPass right before navigation, because the current time has moved on since
        // Date was set.
        IsPass = DateTime.UtcNow.AddHours(HoursBeforeBooking) > Date;
        var parameters = new Dictionary<string, object>()
        {
            { "Reservation", this }
        };

        await NavigationService.NavigateTo("ExplorEventView", parameters);
    }
    bool IsForRightColor(Color color)
    {
        return !IsTooLightForWhiteText(color) && !IsTooDarkForBlackBackground(color);
    }
    /// <summary>
    /// Weights the channels with the 0.299, 0.587 and 0.114 factors and compares the sum with a
    /// fixed threshold. Pure black gives 0 and is not reported as too light.
    /// </summary>
    public bool IsTooLightForWhiteText(Color color)
    {
        double r = color.Red / 255.0;
        double g = color.Green / 255.0;
        double b = color.Blue / 255.0;

        double luminance = 0.299 * r + 0.587 * g + 0.114 * b;

        return luminance > 0.003;
    }
    /// <summary>
    /// Returns false outside the dark theme. In the dark theme it weights the channels with the
    /// 0.2126, 0.7152 and 0.0722 factors.
    /// </summary>
    public static bool IsTooDarkForBlackBackground(Color color)
    {
        if (Application.Current.UserAppTheme != AppTheme.Dark)
            return false;

        double r = color.Red / 255.0;
        double g = color.Green / 255.0;
        double b = color.Blue / 255.0;

        double relativeLuminance = 0.2126 * r + 0.7152 * g + 0.0722 * b;

        return relativeLuminance < 0.0011;
    }
    /// <summary>
    /// Runs without being awaited, from the constructor and from several change handlers. Setting
    /// HideInstructorOnline to a new value re-enters this method through its handler, and the
    /// second pass writes the same values.
    /// </summary>
    private async void SetSettings()
    {
        if(Statics.IsDeveloperMode)
        {
            HideInstructorOnline = false;
            if (IsPublicView)
            {
                HideParticipant = false;
            }

            return;
        }

        // Settings are looked up by the current GymId. A null result falls through to the defaults
        // below, which hide both the participants and the instructor.
        var set = await Statics.GetGymSettings(GymId, false);
        if (set is not null)
        {
            HideInstructorOnline = !set.ShowInstructorCustomersPortal;

            if (IsPublicView)
            {
                HideParticipant = !set.ShowCapacityCustomersPortal;

                // Compares calendar dates only. With 7 days allowed and today being the 1st, an
                // event on the 9th is past the 8th, so IsDayAhead is set.
                if (set.DaysAheadBooking > 0 && this.Date.Date > DateTime.UtcNow.AddDays(set.DaysAheadBooking).Date)
                {
                    IsDayAhead = true;
                }
                else
                {
                    IsDayAhead = false;
                }

                // Uses the singular "day" text only when exactly one day is allowed.
                AheadText = $"{LocalizationHelper.GetText("BookOnlyAhead")} {set.DaysAheadBooking} {((set.DaysAheadBooking == 1) ? LocalizationHelper.GetText("day") : LocalizationHelper.GetText("days"))}";

                // Assigning this value triggers OnHoursBeforeBookingChanged, which recomputes
                // IsPass.
                HoursBeforeBooking = set.HoursBeforeBooking;
            }
        }
        else
        {
            HideParticipant = true;
            HideInstructorOnline = true;
            IsDayAhead = false;
        }
    }
}
