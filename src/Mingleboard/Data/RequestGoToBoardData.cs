/*
 * Client-side parameters of a travel request. All fields except IsSuggested are repeated in
 * ServerRequestGoToBoard.
 */
using BoardKings.Mingleboard;

namespace BoardKings.Mingleboard.Data
{
	public class RequestGoToBoardData
    {
	    public TravelType TravelToType;
	   
	    public bool IsSuggested;

	    public byte? RevengeIndex;
	    
		public string FriendFBID;

	    public string FriendPublicPlayerId;
	}
}
