/*
 * Plays a timed hint whenever the bindable Show flag turns true: a hand image fades in, an info
 * banner grows to height 30, stays about five seconds, shrinks, then both fade out and Show is
 * reset to false. Since the binding is two-way, that reset reaches the bound source, so a later
 * true starts the sequence again.
 */
using System;
using System.Threading.Tasks;
using ElroTor.Resources.Language;
using ElroTor.Services;

namespace ElroTor.Views.CustomControls
{
    public partial class ShowToRefresh : ContentView
    {
        #region Constructors

        public ShowToRefresh()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Bindable properties

        public static readonly BindableProperty ShowProperty =
            BindableProperty.Create(
                nameof(Show),
                typeof(bool),
                typeof(ShowToRefresh),
                false,
                BindingMode.TwoWay,
                propertyChanged: OnShowPropertyChanged);

        #endregion Bindable properties

        #region Handlers

        private static void OnShowPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var mTool = (ShowToRefresh)bindable;

            // Only a change to true starts the animation; the closing reset to false also lands
            // here and is ignored, and setting true again mid-run is no change, so no second run
            // starts.
            if (newvalue != null && mTool is not null && (bool)newvalue)
            {
                mTool.ShowAnimation();
            }
        }

        #endregion Handlers

        #region Fields and Properties

        public bool Show
        {
            get { return (bool)GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }

        #endregion Fields and Properties

        #region Methods

        private async void ShowAnimation()
        {

            await Animations.FadeTo(lHand, 1, 250);
            // The banner faded out at the end of an earlier run is made visible again.
            gInfo.Opacity = 1;
            await Task.Delay(250);
            // These height animations are not awaited, so the following delays wait out their 250
            // ms before the next step.
            Animations.CustomAnimation(gInfo, "ExpandInfoRefresg", (x) => gInfo.HeightRequest = x, 0, 30, 250);
            await Task.Delay(5000);
            Animations.CustomAnimation(gInfo, "CollapseInfoRefresg", (x) => gInfo.HeightRequest = x, 30, 0, 250);
            await Task.Delay(250);
            await Animations.FadeTo(lHand, 0, 250);
            await Animations.FadeTo(gInfo, 0, 250);
            Show = false;
        }

        #endregion Methods
    }
}
