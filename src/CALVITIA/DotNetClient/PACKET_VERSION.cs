namespace CALVITIA.DotNetClient
{
	/// <summary>
	/// Body version written in the first header's usPktVer, in hundredths: 2.2 is sent as 220.
	/// </summary>
	public enum PACKET_VERSION
	{
		PACKET_VERSION_VALUE			= 220,
	}
}
