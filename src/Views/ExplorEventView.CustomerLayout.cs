/*
 * Adds a static Grid field, customer_layout, to ExplorEventView; because it is static, all
 * instances of the view share it.
 */
using AlohaKit.Animations;
using ElroTor.Services;
using ElroTor.Views.CustomControls;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace ElroTor.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ExplorEventView : CustomPage
{
    static Grid customer_layout;
}
