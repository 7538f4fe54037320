using System.Collections.Generic;
using OneP.InfinityScrollView;
using OneP.Samples;

public class IPTVInfinitySeries : SingletonMono<IPTVInfinitySeries>
{
    public InfinityScrollView infinityScrollView;
    public List<AvailableChannel_Stream> TSeries;

    /// <summary>
    /// fills the grid, four series a row, when the series panel opens
    /// </summary>
    void OnEnable()
    {
        TSeries = GameController.Instance.Default_availableSeries;
        infinityScrollView.Setup((TSeries.Count + 3) / 4);
    }

    public int GetTotalItem()
    {
        return TSeries.Count;
    }
}
