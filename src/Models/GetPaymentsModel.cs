/*
 * Carries a namespace, gym ID and client ID, all three of which are set through the constructor.
 */
namespace ElroTor.Models;

public class GetPaymentsModel
{
    public string Namespace { get; set; }

    public int GymID { get; set; }

    public int ClientId { get; set; }

    public GetPaymentsModel(string _namespace, int gymId, int clientId)
    {
        Namespace = _namespace;
        GymID = gymId;
        ClientId = clientId;
    }
}
