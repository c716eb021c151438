/*
 * DayModel holds one calendar day's display state for binding: its name, two-digit number, date
 * flags, grid position and colors. The main constructor chooses the text color by whether the date
 * is today, and setting IsSelcted switches the dot, text and border colors between a selected look
 * and the resting look. All colors are looked up by key through Resources.Get. The two-argument
 * constructor sets only the number, date, today flag and weekend flag, so the name and colors stay
 * unset.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ElroTor.Services;
using Microsoft.Maui.Graphics;
using System;

namespace ElroTor.Models
{
    using Resources = ElroTor.Services.Resources;
    public partial class DayModel : ObservableObject
    {

        bool _isSelected;

        /// <summary>
        /// This setter writes the plain field and raises no change notification for IsSelcted
        /// itself; only the color properties set by Select or Unselect notify. Setting false
        /// reapplies the resting colors even if the day was never selected.
        /// </summary>
        public bool IsSelcted
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (value)
                    Select();
                else
                    Unselect();

            }
        }

        [ObservableProperty]
        bool isEnabled = true;

        [ObservableProperty]
        bool isVisible = true;

        public DayModel(DateTime date, bool isHasTask = false, bool isWeekEnd = false)
        {
            System.Globalization.DateTimeFormatInfo dateTimeFormat = System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat;


            // Keeps the first three characters of the culture's day name, so Monday gives Mon; a
            // name shorter than three characters would throw ArgumentOutOfRangeException.
            DayName = dateTimeFormat.GetDayName(date.DayOfWeek).Substring(0, 3);
            DayNumber = date.ToString("dd");
            Date = date;
            // The date is compared with today's midnight, so it counts as today only if its time
            // of day is zero.
            if (Date == DateTime.Now.Date)
            {
                IsToday = true;
                TextColor = Resources.Get<Color>("Primary");

            }

            IsWeekEnd = isWeekEnd;
            IsHasTasks = isHasTask;

            if (!IsToday)
                TextColor = Resources.Get<Color>("Gray600");
            DotColor = Resources.Get<Color>("Primary");
            BorderColor = Colors.Transparent;
        }

        public DayModel(DateTime date, bool isWeekEnd)
        {
            DayNumber = date.ToString("dd");
            Date = date;
            if (Date == DateTime.Now.Date)
            {
                IsToday = true;
            }

            IsWeekEnd = isWeekEnd;
        }

        void Select()
        {
            DotColor = Resources.Get<Color>("AlwaysWhite");
            TextColor = Resources.Get<Color>("AlwaysWhite");
            BorderColor = Resources.Get<Color>("Primary");
        }

        void Unselect()
        {

            DotColor = Resources.Get<Color>("Primary");

            // Uses the same color rule as the main constructor, so unselecting restores the day's
            // original text color.
            if (IsToday)
                TextColor = Resources.Get<Color>("Primary");
            else
                TextColor = Resources.Get<Color>("Gray600");

            BorderColor = Colors.Transparent;
        }

        [ObservableProperty]
        string dayName;

        [ObservableProperty]
        string dayNumber;

        [ObservableProperty]
        DateTime date;

        [ObservableProperty]
        Color textColor;

        [ObservableProperty]
        Color borderColor;

        [ObservableProperty]
        Color dotColor;

        [ObservableProperty]
        bool isHasTasks;

        [ObservableProperty]
        bool isToday;

        [ObservableProperty]
        int gridRow;

        [ObservableProperty]
        int gridColumn;

        [ObservableProperty]
        bool isWeekEnd;

        [ObservableProperty]
        bool isFirst;

        [ObservableProperty]
        bool isLast;

        [ObservableProperty]
        bool isMarked;

        public DayModel()
        {
        }
    }
}
