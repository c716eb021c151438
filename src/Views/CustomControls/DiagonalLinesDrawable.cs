/*
 * Draws parallel diagonal stripes 40 apart and 15 wide, in Primary under the light theme and
 * Gray200 otherwise.
 */
namespace ElroTor.Views.CustomControls
{
    public class DiagonalLinesDrawable : IDrawable
    {
        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            if (Application.Current.UserAppTheme == AppTheme.Light)
            {
                canvas.StrokeColor = Services.Resources.Get<Color>("Primary");
            }
            else
            {
                canvas.StrokeColor = Services.Resources.Get<Color>("Gray200");
            }

            canvas.StrokeSize = 15;

            float spacing = 40;
            float width = dirtyRect.Width;
            float height = dirtyRect.Height;

            // Comenzamos a dibujar líneas diagonales
            for (float x = -height; x < width; x += spacing)
            {
                // Each stripe falls by the full height while moving right by the same amount.
                // Starting at -height also covers the lower-left corner, so height 100 gives x =
                // -100, -60, -20 and so on.
                canvas.DrawLine(x, 0, x + height, height);
            }
        }
    }
}
