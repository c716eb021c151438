/*
 * Plain settable holder for a subscription ID, namespace, base URL and gym ID.
 */
namespace ElroTor.Models;

public class GeneralInfoModel
{
    public int SubscriptionId { get; set; }

    public string Namespace { get; set; }

    public string BaseUrl { get; set; }

    public int GymId { get; set; }
}
