// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): only its download progress, from
// 0 to 1, which whoever runs the download sets.
namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		public float downloadProgress { get; set; }
	}
}
