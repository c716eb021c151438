/*
 * Observable list item for a visit or product entry, with commands that open a VisitProductPan
 * modal built from the item and close the top modal of Statics.CurrentPage.
 * VisitsProductsGroupModel puts such items under one date.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ElroTor.Views.PanViews;

namespace ElroTor.Models;

public partial class VisitProductsModel : ObservableObject
{
	public VisitProductsModel(string icon, string name, string description, string gymQunatity, DateTime date, bool isProduct = false, bool isDate = false)
	{
		Icon = icon;
		Name = name;
		Description = description;
		GymQunatity = gymQunatity;
		Date = date;
		IsProduct = isProduct;
		IsDate = isDate;
	}

    [ObservableProperty] private string icon;
    [ObservableProperty] private string name;
    [ObservableProperty] private string description;
    [ObservableProperty] private string gymQunatity;
    [ObservableProperty] private DateTime date;
    [ObservableProperty] private bool isProduct;
    [ObservableProperty] private bool isDate;
    /// <summary>
    /// The constructor does not set this, so it stays false until something outside sets it.
    /// </summary>
    [ObservableProperty] private bool isLast;

    [RelayCommand]
    private async Task ExploreVisitProduct()
    {
        await Statics.CurrentPage.Navigation.PushModalAsync(new VisitProductPan(this));
    }

    [RelayCommand]
    public async Task CloseExploreVistiProduct()
    {
        // Pops only when a modal is open, so the close command does nothing on an empty modal
        // stack.
        if(Statics.CurrentPage.Navigation.ModalStack.Any())
        {
            await Statics.CurrentPage.Navigation.PopModalAsync();

        }
        
    }
}


public class VisitsProductsGroupModel : List<VisitProductsModel>
{
    public DateTime Date { get; set; }
    /// <summary>
    /// The base List constructor copies the items, so later changes to the passed list do not show
    /// in the group.
    /// </summary>
    public VisitsProductsGroupModel(DateTime date, List<VisitProductsModel> visitsProducts) : base(visitsProducts)
    {
        Date = date;
    }
}
