/*
 * Emits pooled copies of a particle prefab from a ring buffer. Awake builds maxCount instances
 * under particleParentTf. After waitTimerFrame physics ticks from enable, each tick activates the
 * next instance one unit forward of this object and wraps back to the first after the last.
 */
using UnityEngine;

public class ForeverGenerator : MonoBehaviour
{
    public GameObject particle;
    public Transform particleParentTf;
    public int maxCount;
    public int timerFrame;
    public int waitTimerFrame;


    private GameObject[] _particles;
    private Transform _tf;
    private int _count;
    private int _waitCount;




    void OnDestroy()
    {
        if (particle != null)
        {
            Destroy(particle);
        }

        particle = null;
        particleParentTf = null;
        _particles = null;
        _tf = null;
    }


    // Use this for initialization
    void Awake ()
    {
        _tf = GetComponent<Transform>();
        _particles = new GameObject[maxCount];

        for (int a = 0; a < maxCount; a++)
        {
            _particles[a] = Instantiate(particle);
            _particles[a].transform.parent = particleParentTf;
            _particles[a].transform.localScale = Vector3.one;
        }
	}


    void OnEnable()
    {
        _waitCount = 0;
    }
	
	
	void FixedUpdate ()
    {
        _waitCount++;
        // _waitCount keeps growing past waitTimerFrame, so once the wait ends one instance is
        // placed every tick.
        if (_waitCount < waitTimerFrame)
            return;

        // The instance is moved before activation, so one still active jumps to the new spot.
        _particles[_count].transform.position = _tf.position + Vector3.forward;
        _particles[_count].SetActive(true);

        _count++;
        if (_count >= maxCount)
        {
            _count = 0;
        }
    }
}
