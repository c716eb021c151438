/*
 * Extends the MAUI ScrollView with one settable boolean property, which starts as false.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ElroTor.Views.CustomControls
{
    public class FixedScrollView : ScrollView
    {
        public bool DisableKeybroadScroll { get; set; } = false;

        public FixedScrollView()
        {
            
        }
    }
}
