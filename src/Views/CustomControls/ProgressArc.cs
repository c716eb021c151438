/*
 * Draws a white pie wedge whose sweep is Progress percent of a full turn, starting at 90 degrees
 * and running clockwise from the centre. At exactly 100 it fills a whole circle instead of
 * building a wedge path.
 */
using Microsoft.Maui.Graphics;
using System;
using ElroTor.Services;

namespace ElroTor.Views.CustomControls;
public class ProgressArc : IDrawable
{
    public double Progress { get; set; } = 100;

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {

        int start_angle = 90;
        double progress_100 = Progress / 100;
        // Example: Progress 25 gives 0.25 × 360 = 90, so end_angle is 90 − 90 = 0 and the wedge
        // spans a quarter turn.
        int end_angle = start_angle - Convert.ToInt32(Math.Round((progress_100 * 360), MidpointRounding.AwayFromZero));
        // Only an exact 100 takes the full-circle branch; values above 100 still go through the
        // wedge path.
        bool isFull = Progress == 100;

        float centerX = dirtyRect.Width / 2;
        float centerY = dirtyRect.Height / 2;
        float radius = dirtyRect.Width / 2;

        if (isFull)
        {
            canvas.FillColor = Services.Resources.Get<Color>("AlwaysWhite");
            canvas.FillCircle(centerX, centerY, radius);
            canvas.StrokeColor = Colors.Transparent;
            canvas.StrokeSize = 0.0f;
            canvas.DrawCircle(centerX, centerY, radius);
            return;
        }

        PathF fillPath = new PathF();
        // Starting and ending the path at the centre closes the arc into a filled pie slice.
        fillPath.MoveTo(centerX, centerY);

        fillPath.AddArc(centerX - radius, centerY - radius, radius * 2.0f, radius * 2.0f, start_angle, end_angle, true);

        fillPath.LineTo(centerX, centerY);

        canvas.FillColor = Services.Resources.Get<Color>("AlwaysWhite");
        canvas.FillPath(fillPath);

        // The stroke is transparent with zero width, so this arc adds no visible outline.
        canvas.StrokeColor = Colors.Transparent;
        canvas.StrokeSize = 0.0f;
        canvas.DrawArc(centerX - radius, centerY - radius, radius * 2.0f, radius * 2.0f, start_angle, end_angle, true, false);
    }
}
