using System;
namespace NGCore.Matchmaking
{
    [Serializable]
    public class CancellationRequest
    {
        public string PlayFabId { get; set; }
        public string SessionTicket { get; set; }
    }
}
