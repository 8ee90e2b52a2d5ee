// Stand-in for Unity's AudioSource and AudioClip (UnityEngine): there is no sound device; a source
// keeps its clip and volume, and playing does nothing.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;

		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
		public void Pause() { }
		public void Stop() { }
	}
}
