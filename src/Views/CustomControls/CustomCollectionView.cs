/*
 * A CollectionView that jumps back to the first item on each of its first six Scrolled events,
 * counting them in the bindable ScrollCount.
 */
using Microsoft.Maui.Controls;

namespace ElroTor.Views.CustomControls
{
    class CustomCollectionView : CollectionView
    {
        public static readonly BindableProperty ScrollCountProperty =
       BindableProperty.Create(nameof(ScrollCount), typeof(int), typeof(CustomCollectionView), 0);
        public int ScrollCount
        {
            get { return (int)GetValue(ScrollCountProperty); }
            set { SetValue(ScrollCountProperty, value); }
        }
        public CustomCollectionView() : base()
        {
            this.Scrolled += CollctionView_Scrolled;
        }

        private void CollctionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {

            // Setting ScrollCount back to 0, for example through a binding, turns the jump back
            // on. Values of 6 or more leave scrolling alone.
            if (ScrollCount < 6)
            {
                this.ScrollTo(0, -1);
                ScrollCount++;
            }
        }
    }
}
