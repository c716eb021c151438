using AlohaKit.Animations;
using ElroTor.Model.Data.Requests;
using ElroTor.Model.Domain.Dto.Responses;
using ElroTor.Model.Domain.Service;
using ElroTor.Model.Utils;
using ElroTor.Services;
using ElroTor.Views.Cells;
using ElroTor.Views.CustomControls;
using ElroTor.Views.CustomControls.CustomButton;
using ElroTor.Views.Routes;
using ElroTor.Views.Utils;
using ElroTor.Views.Various;
using Microsoft.Maui.Controls;
using AlohaKit.Animations;
using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace ElroTor.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ExplorEventView : CustomPage
{
    static Grid customer_layout;
    public ExplorEventView(string _event_id)
    {

        InitializeComponent();
        // Padding is cleared so the event content fills the page edge to edge.
        MainAppLayout.Padding = 0;

        DataService data = new DataService();
        UtilityService utility = new UtilityService();
        AnimationService anim = new AnimationService();
        ErrorViewRequestBooking.IsVisible = false;

        /* Lista delle zone */
        List<CustomButton> listZoneButton = new List<CustomButton>();

        #region Header Events Information

        /* Componente invocante */
        utility.setAsyncParameter(3, _event_id, null);
        // Both calls take their parameter from setAsyncParameter, so it is set again before each
        // call rather than once.
        utility.AsyncCallMethodByComponent(this, "getExplorEventById", false);

        /* Componente invocante */
        utility.setAsyncParameter(3, _event_id, null);
        utility.AsyncCallMethodByComponent(this, "getExploreEventInformation", false);

        #endregion

        #region Messagge Form

        /* Preimposto idEvento */
        _event.Text = _event_id;

        #endregion
    }
    void checkPushStatus(object sender, EventArgs e)
    {
        if (sender is CustomButton btn)
        {

            try
            {
                // The button must sit inside a Grid; if no Grid parent is found or the cast fails,
                // the empty catch swallows it and the tap does nothing.
                Grid historyInfoLayout = (Grid)btn.getParentByClass("Grid");

                /* Verifico lo stato */
                if (btn.getBindingByProperty(btn, "State") == "close")
                {
                    /* Inverto icona */
                    btn.updateStateInformation("open");
                    // Opacity is set to zero before the layout becomes visible so it does not
                    // flash at full opacity before FadeIn runs.
                    historyInfoLayout.Opacity = 0;
                    historyInfoLayout.IsVisible = true;
                    new AnimationService().FadeIn(historyInfoLayout);
                }
                else
                {
                    /* Torno alla situazione iniziale */
                    historyInfoLayout.IsVisible = false;
                    // Opacity is restored to one on close so a later open starts from a known
                    // value.
                    historyInfoLayout.Opacity = 1;
                    btn.updateStateInformation("close");
                }

            }
            catch
            {

            }

        }
    }

    private async void onSubmit(object sender, EventArgs e)
    {
        AnimationService an = new AnimationService();
        UtilityService us = new UtilityService();

        if (sender is CustomButton submit_button)
        {
            await an.ZoomOutAnimation(submit_button);


        }
    }
    void getTrainingDiary(object sender, EventArgs e)
    {
        if (sender is CustomButton btn)
        {
            // The cast assumes the main page is a NavigationPage; otherwise it throws here.
            NavigationPage newPage = (NavigationPage)App.Current.MainPage;
            // The button's ClassId carries the id passed to the diary page.
            newPage.PushAsync(new QuickPage("getTrainingDiaryByEvent", btn.ClassId), false);
        }
    }
}
