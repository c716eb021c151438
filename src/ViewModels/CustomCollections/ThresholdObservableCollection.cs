using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core.Extensions;

namespace ElroTor.ViewModels.CustomCollections;

/// <summary>
/// Shows AllList, or SearchList when searching or filtering, a page at a time, adding items to
/// itself as pages load.
/// </summary>
public class ThresholdObservableCollection<T> : ObservableCollection<T>
{
    private string _search = "";
    private string _filter = "";
    public ObservableCollection<T> SearchList { get; set; }
    public ObservableCollection<T> AllList { get; set; }

    private bool _isFiltered;
    private int _lasttIndex;
    /// <summary>
    /// Count of items to load every fill
    /// </summary>
    private int _loadChildCount;
    /// <summary>
    /// Minimum load duration before could load more items
    /// </summary>
    private int _waitToLoad;
    public bool IsBusy { get; private set; }
    /// <summary>
    /// Timer on text change to give time to search term to finish writting
    /// </summary>
    private System.Timers.Timer _SearchTimer;

    public string Search
    {
        get
        {
            return _search;
        }
        set
        {
            _search = value;
            TogleTimer();
        }
    }
    public string Filter
    {
        get
        {
            return _filter;
        }
        set
        {
            _filter = value;
            TogleTimer();
        }
    }

    private Func<T, bool> _searchPredict;
    public bool AllLoaded { get ; set ; }

    public ThresholdObservableCollection(Func<T, bool> searchPredict, int loadChildCount=20, int waitToLoad=1000)
    {
        _searchPredict = searchPredict;
        InitTimer();
        _loadChildCount = loadChildCount;
        _waitToLoad = waitToLoad;
    }

    public void ChangeParmaeters(int loadChildCount, int waitToLoad)
    {
        _loadChildCount = loadChildCount;
        _waitToLoad = waitToLoad;
    }

    /// <summary>
    /// The timer elapses on a thread-pool thread, so the list is rebuilt on the UI thread, where
    /// the bound list view reads it.
    /// </summary>
    private async void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        _SearchTimer.Stop();
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // A page still loading finishes first, so it cannot add items of the old list after
            // the clear, nor keep the new first page from loading.
            while (IsBusy)
            {
                await Task.Delay(50);
            }
            // With blank Search and Filter, SearchList is not rebuilt and paging restarts from
            // AllList.
            Clear();
            _isFiltered = false;
            if (!string.IsNullOrWhiteSpace(Search) || !string.IsNullOrWhiteSpace(Filter))
            {
                SearchList = AllList.Where(_searchPredict).ToObservableCollection();
            }
            _lasttIndex = 0;
            await FillMore();
        });
    }

    public async Task FilterList()
    {
        Clear();
        // The flag stays set until Search or Filter changes, so later FillMore calls keep reading
        // SearchList.
        _isFiltered = true;
        SearchList = AllList.Where(_searchPredict).ToObservableCollection();
        _lasttIndex = 0;
        await Fill(SearchList);
    }

    public async Task FillMore()
    {
        if (!string.IsNullOrWhiteSpace(Search) || !string.IsNullOrWhiteSpace(Filter) || _isFiltered)
        {
            await Fill(SearchList);
        }
        else
        {
            await Fill(AllList);
        }
    }

    void InitTimer()
    {
        _SearchTimer = new System.Timers.Timer();
        // Each Search or Filter change restarts this 500 ms wait, so the list refreshes only after
        // typing pauses.
        _SearchTimer.Interval = 500;
        _SearchTimer.Elapsed += Timer_Elapsed;
    }

    private async Task Fill(ObservableCollection<T> list)
    {
        if (list == null) return;

        // Overlapping calls while a page loads return at once without loading anything.
        if (IsBusy) return;

        IsBusy = true;

        if (_lasttIndex > 0)
        {
            // The first page waits a fixed 500 ms; later pages wait _waitToLoad, 1000 ms by
            // default.
            await Task.Delay(_waitToLoad);
        }
        else
        {
            await Task.Delay(500);
        }

        // AllLoaded is set only when a call finds nothing left; it is never reset to false here.
        if(_lasttIndex == list.Count)
        {
            IsBusy = false;
            AllLoaded = true;
            return;
        }
        // Example: index 40, page size 20, 47 items gives cap 47, so only 7 items are added.
        int cap = _lasttIndex + _loadChildCount;

        if (cap > list.Count)
        {
            cap = list.Count;
        }

        for (int i = _lasttIndex; i < cap; i++)
        {
            AddToList(list[i]);
        }

        IsBusy = false;
    }
    private void AddToList(T element)
    {
        // Duplicates are skipped but still advance the index, so paging stays aligned with the
        // source list.
        if (!this.Any(x => x.Equals(element)))
        {
            base.Add(element);
        }

        _lasttIndex++;
    }

    private void TogleTimer()
    {
        _SearchTimer.Stop();
        _SearchTimer.Start();
    }
}
