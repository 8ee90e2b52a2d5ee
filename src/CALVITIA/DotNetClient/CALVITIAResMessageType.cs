namespace CALVITIA.DotNetClient
{
	/// <summary>
	/// Message id written in the second header's usMsgID next to the service id (CALVITIAPackageType):
	/// a request and its response per kind, the request odd and the response the even number after it.
	/// </summary>
	public enum CALVITIAResMessageType
	{
		uiCONN_SWITCH_REQ				= 1,
		uiCONN_SWITCH_RES				= 2,
		uiCONN_CHAT_REQ					= 3,
		uiCONN_CHAT_RES					= 4,
		uiCHAT_REQ						= 5,
		uiCHAT_RES						= 6,
	}
}
