/*
 * A tappable row that shows a text label, an optional description, an icon label and an arrow, and
 * runs a bound command when tapped. The bindable properties push their values into named XAML
 * elements through static change callbacks. Icon, IconType, IconSize and ShowArrow write straight
 * to those elements and cannot be bound. A tap animates the box element, runs Action with
 * Partamerer if the command allows it, then animates the box back. A busy flag drops any taps that
 * arrive while that sequence is running.
 */
using System;
using System.Windows.Input;
using ElroTor.Services;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ElroTor.Views.CustomControls
{
	public partial class NavigationButton : ContentView
    {
        /// <summary>
        /// Blocks re-entry into the tap handler. It stays true through both awaited animations and
        /// the command, so a second tap during that time is dropped rather than queued.
        /// </summary>
        bool _isBusy = false;

        public ICommand Action
        {
            get { return (ICommand)GetValue(ActionProperty); }
            set { SetValue(ActionProperty, value); }
        }

        public static readonly BindableProperty ActionProperty =
            BindableProperty.Create(nameof(Action), typeof(ICommand), typeof(NavigationButton), null);


        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            "Text",
            typeof(string),
            typeof(NavigationButton),
            propertyChanged: OnTextPropertyChanged);


        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
            "Description",
            typeof(string),
            typeof(NavigationButton),
            propertyChanged: OnDescriptionPropertyChanged);


        /// <summary>
        /// A null value leaves lText showing its previous text, so clearing Text does not blank the
        /// label.
        /// </summary>
        static void OnTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var sender = (NavigationButton)bindable;
            if (newvalue != null && sender != null)
            {
                sender.lText.Text = (string)newvalue;
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Unlike Text, a null Description hides the label. For example, setting "Details" shows
        /// it, and setting null afterwards hides it while its old text stays in the label.
        /// </summary>
        static void OnDescriptionPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var sender = (NavigationButton)bindable;
            if (newvalue != null && sender != null)
            {
                sender.lDescripton.IsVisible = true;
                sender.lDescripton.Text = (string)newvalue;
            }
            else if (newvalue == null && sender != null)
            {
                sender.lDescripton.IsVisible = false;
            }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Passed as the argument to both CanExecute and Execute of Action. It defaults to null.
        /// </summary>
        public static readonly BindableProperty PartamererProperty = BindableProperty.Create(
            "Partamerer",
            typeof(object),
            typeof(NavigationButton)
            );

        public object Partamerer
        {
            get { return GetValue(PartamererProperty); }
            set { SetValue(PartamererProperty, value); }
        }

        /// <summary>
        /// Defaults to true. The callback runs only when the value changes, so the arrow's starting
        /// visibility comes from the XAML until Enabled is first set to false.
        /// </summary>
        public static readonly BindableProperty EnabledProperty = BindableProperty.Create(
            "Enabled",
            typeof(bool),
            typeof(NavigationButton),
            true,
            propertyChanged: OnEnabledPropertyChanged);

        static void OnEnabledPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var sender = (NavigationButton)bindable;
            if (newvalue != null && sender != null)
            {
                // False hides the arrow. True shows it again and overrides any earlier ShowArrow =
                // false.
                if ((bool)newvalue == false)
                {
                    sender.iArrow.IsVisible = false;
                    return;
                }
                sender.iArrow.IsVisible = true;
            }
        }

        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        /// <summary>
        /// Shares iArrow.IsVisible with Enabled, so whichever of the two was set last decides
        /// whether the arrow is visible.
        /// </summary>
        public bool ShowArrow
        {
            get
            {
                return iArrow.IsVisible;
            }

            set
            {
                iArrow.IsVisible = value;
            }
        }

        public string Icon
        {
            get { return iIcon.Text; }
            set { iIcon.Text = value; }
        }

        public string IconType
        {
            get { return iIcon.FontFamily; }
            set { iIcon.FontFamily = value; }
        }

        public double IconSize
        {
            get { return iIcon.FontSize; }
            set { iIcon.FontSize = value; }
        }

        /// <summary>
        /// The default colour is looked up once, when the type's static fields are initialised, and
        /// is not looked up again for each instance.
        /// </summary>
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(
            "IconColor",
            typeof(Color),
            typeof(NavigationButton),
            Services.Resources.Get<Color>("Black"),
            propertyChanged: OnIconColorPropertyChanged);

        static void OnIconColorPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var sender = (NavigationButton)bindable;
            if (newvalue != null && sender != null)
            {
                sender.iIcon.TextColor = (Color)newvalue;
            }
        }

        public Color IconColor
        {
            get { return (Color)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }

        public NavigationButton()
        {
            InitializeComponent();
        }

        private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
            // When Enabled is false, a tap does nothing at all, not even the animation.
            if (Enabled)
            {
                if (this._isBusy)
                {
                    return;
                }

                this._isBusy = true;
                // The command runs only after this awaited call returns. ICommand.Execute returns
                // void and is not awaited, so an async command may still be running when the
                // second animation starts and the busy flag clears.
                await Animations.FadeTo(box, 0.3, 250);
                if (this.Action != null && this.Action.CanExecute(this.Partamerer))
                {
                    this.Action.Execute(this.Partamerer);
                }
                await Animations.FadeTo(box, 0, 250);
                this._isBusy = false;
            }
        }
    }
}
