namespace CALVITIA.DotNetClient
{    
    public class EventString
    {
        /// <summary>
        /// The event name that CALVITIAClient.Dispose fires. Handlers must register with the same
        /// string through on().
        /// </summary>
        public static string EVENT_DISCONNECT = "disconnect";
    }
}
