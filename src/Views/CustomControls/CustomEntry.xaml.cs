/*
 * Wraps an entry control supplied by the caller in a composite view that can also show a title, an
 * icon, info text, an error message and a clear button. The three bindable string properties show
 * or hide their labels as their values change, and a null new value changes nothing. Assigning
 * Entry places the control in column 1 of the grid and subscribes to its text changes. Each change
 * clears ErrorText and, when ShowClearText is true, sets whether the clear button is visible. The
 * clear button runs ClearText, which empties the entry's text and so fires that same handler.
 */
using CommunityToolkit.Mvvm.Input;

namespace ElroTor.Views.CustomControls;

public partial class CustomEntry : ContentView
{
	/// <summary>
	/// Stays null until the Entry property is assigned.
	/// </summary>
	private Entry _entry;
	public static readonly BindableProperty ErrorTextProperty =
	BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(CustomEntry), "",
	BindingMode.TwoWay, propertyChanged: OnErrorTextPropertyChanged);
	public static readonly BindableProperty TitleProperty =
	BindableProperty.Create(nameof(Title), typeof(string), typeof(CustomEntry), "",
	BindingMode.TwoWay, propertyChanged: OnTitlePropertyChanged);
	public static readonly BindableProperty IconProperty =
	BindableProperty.Create(nameof(Icon), typeof(string), typeof(CustomEntry), "",
	BindingMode.TwoWay, propertyChanged: OnIconPropertyChanged);

	/// <summary>
	/// Blank or whitespace text hides the error elements but leaves the old message in lError.
	/// </summary>
	private static void OnErrorTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
	{
		var customEntry = (CustomEntry)bindable;
		if (newvalue != null && customEntry != null)
		{
			string errorText = (string)newvalue;
			if (!string.IsNullOrWhiteSpace(errorText))
			{
				customEntry.bError.IsVisible = true;
				customEntry.stError.IsVisible = true;
				customEntry.lError.Text = errorText;
			}
			else
			{
				customEntry.bError.IsVisible = false;
				customEntry.stError.IsVisible = false;
			}
		}
	}
	public string ErrorText
	{
		get { return (string)GetValue(ErrorTextProperty); }
		set { SetValue(ErrorTextProperty, value); }
	}
	private static void OnTitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
	{
		var customEntry = (CustomEntry)bindable;
		if (newvalue != null && customEntry != null)
		{
			string title = (string)newvalue;
			if (!string.IsNullOrWhiteSpace(title))
			{
				customEntry.lTitle.IsVisible = true;
				customEntry.lTitle.Text = title;
			}
			else
			{
				customEntry.lTitle.IsVisible = false;
			}
		}
	}
	public string Title
	{
		get { return (string)GetValue(TitleProperty); }
		set { SetValue(TitleProperty, value); }
	}
	private static void OnIconPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
	{
		var customEntry = (CustomEntry)bindable;
		if (newvalue != null && customEntry != null)
		{
			string icon = (string)newvalue;
			if (!string.IsNullOrWhiteSpace(icon))
			{
				customEntry.lIcon.IsVisible = true;
				customEntry.lIcon.Text = icon;
			}
			else
			{
				customEntry.lIcon.IsVisible = false;
			}
		}
	}
	public string Icon
	{
		get { return (string)GetValue(IconProperty); }
		set { SetValue(IconProperty, value); }

	}
	public string IconType
	{
		get
		{
			return lIcon.FontFamily;
		}
		set
		{
			lIcon.FontFamily = value;
		}

	}
	public string Info
	{
		get
		{
			return lInfo.Text;
		}
		set
		{
			// Null or empty text hides the info label, but whitespace-only text still shows it,
			// unlike the bindable properties.
			lInfo.IsVisible = !string.IsNullOrEmpty(value);
			lInfo.Text = value;
		}

	}
	public Entry? Entry
	{
		get
		{
			return _entry;
		}
		set
		{
			// Sizes the supplied control, subscribes to its text changes and adds it to column 1
			// of the grid.
			_entry = value;
			_entry.HeightRequest = 40;
			_entry.Margin = new Thickness(10, 5, 15, 5);
			_entry.TextChanged += Entry_TextChanged;
			mainGrid.Add(_entry);
			Grid.SetColumn(_entry, 1);
		}
	}
	/// <summary>
	/// Read only by the text-changed handler; when false, that handler leaves the clear button's
	/// visibility as it is.
	/// </summary>
	public bool ShowClearText { get; set; }
	public CustomEntry()
	{
		InitializeComponent();

		// Wraps ClearText as an async command for the clear button's Action.
		bClearText.Action = new AsyncRelayCommand(ClearText);
	}
	async Task ClearText()
	{
		if (Entry != null)
		{
			Entry.Text = "";
		}
		// A zero delay returns an already completed task, so the method finishes synchronously.
		await Task.Delay(0);
	}

	private void Entry_TextChanged(object sender, TextChangedEventArgs e)
	{
		// Any edit clears the error, and OnErrorTextPropertyChanged then hides the error elements.
		ErrorText = "";
		if (ShowClearText)
		{
			bClearText.IsVisible = !string.IsNullOrWhiteSpace(Entry.Text);
		}
	}
}
