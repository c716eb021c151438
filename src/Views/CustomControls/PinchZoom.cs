namespace ElroTor.Views.CustomControls;

/// <summary>
/// Container that zooms its Content with a pinch (1x to 4x, around the pinch point) and pans it
/// while zoomed; pinching back to 1x resets it. ImageViewerView wraps each picture in one and
/// watches the content's Scale to turn carousel swiping off while zoomed.
/// </summary>
public class PinchZoom : ContentView
{
    const double MaxScale = 4;
    double _startScale = 1, _xOffset, _yOffset;

    public PinchZoom()
    {
        var pinch = new PinchGestureRecognizer();
        pinch.PinchUpdated += OnPinchUpdated;
        var pan = new PanGestureRecognizer();
        pan.PanUpdated += OnPanUpdated;
        GestureRecognizers.Add(pinch);
        GestureRecognizers.Add(pan);
    }

    void Reset()
    {
        Content.Scale = 1;
        Content.TranslationX = Content.TranslationY = _xOffset = _yOffset = 0;
    }

    void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
    {
        if (Content == null) return;
        switch (e.Status)
        {
            case GestureStatus.Started:
                _startScale = Content.Scale;
                Content.AnchorX = Content.AnchorY = 0;
                break;
            case GestureStatus.Running:
                double current = Math.Clamp(Content.Scale + (e.Scale - 1) * _startScale, 1, MaxScale);
                // Keeps the pinch point under the fingers: the content moves by how much the point
                // drifts when the scale changes from the gesture's start.
                double originX = e.ScaleOrigin.X * Content.Width, originY = e.ScaleOrigin.Y * Content.Height;
                double targetX = _xOffset - (originX - _xOffset) * (current / _startScale - 1);
                double targetY = _yOffset - (originY - _yOffset) * (current / _startScale - 1);
                Content.TranslationX = Math.Clamp(targetX, -Content.Width * (current - 1), 0);
                Content.TranslationY = Math.Clamp(targetY, -Content.Height * (current - 1), 0);
                Content.Scale = current;
                break;
            case GestureStatus.Completed:
                _xOffset = Content.TranslationX;
                _yOffset = Content.TranslationY;
                if (Content.Scale <= 1) Reset();
                break;
        }
    }

    void OnPanUpdated(object sender, PanUpdatedEventArgs e)
    {
        if (Content == null || Content.Scale <= 1) return;
        switch (e.StatusType)
        {
            case GestureStatus.Running:
                Content.TranslationX = Math.Clamp(_xOffset + e.TotalX, -Content.Width * (Content.Scale - 1), 0);
                Content.TranslationY = Math.Clamp(_yOffset + e.TotalY, -Content.Height * (Content.Scale - 1), 0);
                break;
            case GestureStatus.Completed:
                _xOffset = Content.TranslationX;
                _yOffset = Content.TranslationY;
                break;
        }
    }
}
