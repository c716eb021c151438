/*
 * Counts down from 15 to 0 once a second, showing the count in two digit labels, lFirst for tens
 * and lSecond for units, with a fade-and-slide on each change. Setting Start to true begins
 * ticking. Setting it to false stops the timer and puts the count back to 15. Setting PostStart to
 * true also resets both labels to "15". At zero the timer stops and Action is called with (0,
 * false) on the main thread.
 */
using ElroTor.Services;

namespace ElroTor.Views.CustomControls
{
    public partial class CustomTimer : ContentView
    {
        /// <summary>
        /// Callback run once the count reaches zero; this control only ever passes it 0 and false.
        /// </summary>
        public static readonly BindableProperty ActionProperty = BindableProperty.Create(propertyName: nameof(Action), returnType: typeof(Action<double, bool>),
        declaringType: typeof(CustomTimer));

        public Action<double, bool> Action
        {
            get => (Action<double, bool>)GetValue(ActionProperty);
            set => SetValue(ActionProperty, value);
        }

        public static readonly BindableProperty StartProperty = BindableProperty.Create(propertyName: nameof(Start), returnType: typeof(bool),
        declaringType: typeof(CustomTimer), defaultValue: false, propertyChanged: OnStartPropertyChanged);

        private static void OnStartPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var ctrl = (CustomTimer)bindable;
            if (newvalue != null && ctrl != null)
            {
                // MAUI calls this only when Start actually changes. True starts ticking from the
                // current count; false stops the timer and restores the count to 15.
                if ((bool)newvalue)
                {
                    ctrl.StartTimer();
                    return;
                }
                ctrl.ResetView();
            }
        }

        public bool Start
        {
            get => (bool)GetValue(StartProperty);
            set => SetValue(StartProperty, value);
        }

        public static readonly BindableProperty PostStartProperty = BindableProperty.Create(propertyName: nameof(PostStart), returnType: typeof(bool),
        declaringType: typeof(CustomTimer), defaultValue: false, propertyChanged: OnPostStartPropertyChanged);

        private static void OnPostStartPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var ctrl = (CustomTimer)bindable;
            if (newvalue != null && ctrl != null)
            {
                if ((bool)newvalue)
                {
                    ctrl.UpdatePostStart();
                }
            }
        }

        public bool PostStart
        {
            get => (bool)GetValue(PostStartProperty);
            set => SetValue(PostStartProperty, value);
        }

        /// <summary>
        /// Raises Elapsed on a thread-pool thread, so every label change in the handler is
        /// marshalled to the main thread.
        /// </summary>
        private System.Timers.Timer _barcodeTimer;
        private int _duration = 15;
        public CustomTimer()
        {
            InitializeComponent();

            InitTimer();
        }

        private void InitTimer()
        {
            _barcodeTimer = new System.Timers.Timer();
            _barcodeTimer.Interval = 1000;
            _barcodeTimer.Elapsed += _barcodeTimer_Elapsed;
        }

        private async void _barcodeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _duration--;
            // Going from 10 to 9 changes both digits, "10" to "09". Both labels fade out sliding
            // up, take their new text, then slide in from 10 below, over 250 ms each.
            if (_duration == 9)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await Animations.RunTogether(lFirst.FadeTo(0, 250), lFirst.TranslateTo(0, -10, 250), lSecond.FadeTo(0, 250), lSecond.TranslateTo(0, -10, 250));

                    lFirst.Text = "0";
                    lSecond.Text = "9";
                    lFirst.TranslationY = 10;
                    lSecond.TranslationY = 10;

                    await Animations.RunTogether(lFirst.FadeTo(1, 250), lFirst.TranslateTo(0, 0, 250), lSecond.FadeTo(1, 250), lSecond.TranslateTo(0, 0, 250));
                });
            }
            else
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    var str = _duration.ToString();
                    var value = string.Empty;
                    // A two-digit count keeps the tens label and shows only its units character,
                    // so 14 gives "4". A single-digit count forces the tens label to "0" and shows
                    // the whole string, so 8 gives "8".
                    if (str.Count() == 2)
                    {
                        value = str.Substring(1, 1);
                    }
                    else
                    {
                        if (lFirst.Text != "0")
                        {
                            lFirst.Text = "0";
                        }
                        value = str;
                    }

                    await Animations.RunTogether(lSecond.FadeTo(0, 250), lSecond.TranslateTo(0, -10, 250));

                    lSecond.Text = value;
                    lSecond.TranslationY = 10;

                    await Animations.RunTogether(lSecond.FadeTo(1, 250), lSecond.TranslateTo(0, 0, 250));
                });
            }

            // This check runs after the digit animation is awaited, so on the last tick the
            // display shows 0 before the timer stops and Action runs.
            if (_duration <= 0)
            {
                _barcodeTimer.Stop();
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    Action?.Invoke(0, false);
                });
            }
        }

        private void StartTimer()
        {
            _barcodeTimer.Start();
        }

        private void UpdatePostStart()
        {
            lFirst.Text = "1";
            lSecond.Text = "5";
            _duration = 15;
        }

        private void ResetView()
        {
            this.AbortAnimation("timerString");
            _barcodeTimer.Stop();
            // Only the count is restored here; the labels keep their last digits until PostStart
            // turns true.
            _duration = 15;
        }
    }
}
