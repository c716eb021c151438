/*
 * Observable record of one visit, holding ID, name, gym name and entry time. Its leave time is
 * nullable, so it may stay unset.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace ElroTor.Models
{
    public partial class VisitModel: ObservableObject
    {
        [ObservableProperty]
        int visitID;

        [ObservableProperty]
        string visitName;

        [ObservableProperty]
        DateTime timeEnter;

        [ObservableProperty]
        DateTime? timeLeft;

        [ObservableProperty]
        
        string gymName;



    }
}
