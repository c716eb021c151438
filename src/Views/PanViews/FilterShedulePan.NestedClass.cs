/*
 * Declares a private sealed partial class ha nested inside FilterShedulePan, with an empty
 * constructor.
 */
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace ElroTor.Views.PanViews;

public partial class FilterShedulePan
{
    private sealed partial class ha
    {
        /// <summary>
        /// Takes no arguments and does no setup of its own.
        /// </summary>
        public ha()
        {
        }
    }
}
