/*
 * Bursts pooled particles outward at random angles, distances and sizes. Awake builds
 * generateCount instances, each under its own parent. Every frameTimer physics ticks, oneShotCount
 * of them are placed and activated in ring-buffer order. With maxPlayCount above 0, spawning stops
 * after that many bursts. The object then deactivates once its counter reaches 180, and OnDisable
 * resets it for the next enable.
 */
using UnityEngine;

public class GenerateParticleFromRadius : MonoBehaviour
{
    public GameObject[] particle;
    public float minDistance;
    public float maxDistance;
    public float minSize;
    public float maxSize;
    public int frameTimer;
    public int maxPlayCount;
    public int oneShotCount;
    public int generateCount = 20;

    private GameObject[] _unitGO;
    private GameObject[] _unitGOParent;
    private int _count;
    private int _frameTimer;
    private int _maxPlayCount;
    private float _scale;
    private bool _isEnd;




	void OnDestroy()
    {
        particle = null;
        _unitGO = null;
        _unitGOParent = null;
    }


    // Use this for initialization
    void Awake ()
    {
        _unitGOParent = new GameObject[generateCount];
        _unitGO = new GameObject[generateCount];

        for (int a = 0; a < generateCount; a++)
        {
            _unitGOParent[a] = new GameObject();
            _unitGOParent[a].transform.parent = gameObject.transform;
            _unitGOParent[a].transform.localPosition = Vector3.zero;
            _unitGOParent[a].transform.localScale = Vector3.one;

            _unitGO[a] = Instantiate(particle[Random.Range(0, particle.Length)]);
            _unitGO[a].transform.parent = _unitGOParent[a].transform;

            _unitGO[a].SetActive(false);
        }
    }


    void OnEnable()
    {
        // The burst budget is refilled on every enable.
        _maxPlayCount = maxPlayCount;
    }


    void OnDisable()
    {
        _isEnd = false;
        _count = 0;
    }


    void FixedUpdate()
    {
        if (_isEnd)
        {
            // _count is reused here. It was the ring index, and it now counts up from where the
            // ring stopped, so with the ring at 7 the wait is 173 ticks.
            _count++;

            if (_count >= 180)
            {
                gameObject.SetActive(false);
            }
            return;
        }

        _frameTimer++;

        if(_frameTimer >= frameTimer)
        {
            _frameTimer = 0;

            // A burst larger than generateCount wraps and reuses instances within the same burst.
            for (int a = 0; a < oneShotCount; a++)
            {
                _unitGOParent[_count].transform.localEulerAngles = Vector3.forward * Random.Range(0f, 360f);

                _scale = Random.Range(minSize, maxSize);

                // The parent sets the angle, the local x offset sets the distance, and x and y
                // share the size with z kept at 1.
                _unitGO[_count].transform.localScale = Vector3.right * _scale + Vector3.up * _scale + Vector3.forward;
                _unitGO[_count].transform.localPosition = Vector3.right * Random.Range(minDistance, maxDistance);
                _unitGO[_count].SetActive(true);

                _count++;

                if (_count >= generateCount)
                {
                    _count = 0;
                }
            }

            // A maxPlayCount of 0 or less gives unlimited bursts.
            if (maxPlayCount > 0)
            {
                _maxPlayCount--;
                if (_maxPlayCount <= 0)
                {
                    _isEnd = true;
                }
            }
        }
    }
}
