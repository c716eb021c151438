using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace ElroTor.Views.CustomControls
{
    /// <summary>
    /// Exposes the Android spinner start, end and release offsets as plain properties.
    /// </summary>
    public class CusttomRefreshView : RefreshView
    {
        private RefreshViewHandler _refreshViewHandler;
        private int _start, _end, _endToRefresh;

        public int Start
        {
            get => _start;
            set { _start = value; SetOffset(); }
        }

        public int End
        {
            get => _end;
            set { _end = value; SetOffset(); }
        }

        public int EndToRefresh
        {
            get => _endToRefresh;
            set { _endToRefresh = value; SetOffset(); }
        }

        /// <summary>
        /// The platform view exists only once a handler is attached, so offsets set earlier are
        /// applied here.
        /// </summary>
        protected override void OnHandlerChanged()
        {
            _refreshViewHandler = (RefreshViewHandler)Handler;

            SetOffset();

            base.OnHandlerChanged();
        }

        /// <summary>
        /// Does nothing while no handler is attached; each setter calls this so changes take effect
        /// at once.
        /// </summary>
        public void SetOffset()
        {
#if ANDROID
            var nativeControl = _refreshViewHandler?.PlatformView;
            if (nativeControl != null)
            {
                nativeControl.SetProgressViewOffset(true, Start, End);
                nativeControl.SetProgressViewEndTarget(true, EndToRefresh);
            }
#endif
        }
    }
}
