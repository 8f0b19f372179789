using System;
namespace NGCore.Matchmaking
{
    [Serializable]
    public class MatchmakingRequest
    {
        public string PlayFabId { get; set; }
        public string SessionTicket { get; set; }
    }
    [Serializable]
    public class MatchmakingResponse
    {
        public string Error { get; set; }
        public MatchmakingSearchResult Result { get; set; }
    }
    [Serializable]
    public class MatchmakingSearchResult
    {
        public string GameID { get; set; }
        public string ServerIPV4Address { get; set; }
        public uint ServerPort { get; set; }
        public MatchmakingTicket MatchmakingTicket { get; set; }
    }
    [Serializable]
    public class MatchmakingTicket
    {
        public static readonly double TicketDurationSeconds = 120;
        public string TicketValue { get; set; }
        public DateTime ExpirationDate { get; set; }
        public bool IsConsumed { get; set; }
        public bool HasExpired()
        {
            return ExpirationDate < DateTime.Now;
        }
    }
    [Serializable]
    public class RedeemMatchmakingTicketRequest
    {
        public string PlayFabId { get; set; }
        public string LobbyId { get; set; }
        public MatchmakingTicket Ticket { get; set; }
    }
    [Serializable]
    public class RedeemMatchmakingTicketResponse
    {
        public string Error { get; set; }
        public string PlayerName { get; set; }
    }
}
