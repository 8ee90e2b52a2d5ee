/*
 * Spawns particles in random directions around this object from a pool built once in Awake. Each
 * instance sits under its own parent, and rotating that parent around z sets its direction. Every
 * intervalFrame physics ticks it either activates all instances with fresh angles (isOneShot) or
 * the next one in a ring buffer.
 */
using UnityEngine;

public class GenerateFromRadius : MonoBehaviour
{
    public bool isRandomScale;
    public bool isOneShot;

    public GameObject[] particle;
    public int particleMaxCount;
    public float particleMinSize;
    public float particleMaxSize;

    public int intervalFrame;

    private GameObject[] _unitGO;
    private GameObject[] _unitGOParent;
    private int _count;
    private int _waitFrame;



    void OnDestroy()
    {
        _unitGO = null;
        _unitGOParent = null;
        particle = null;
    }


    // Use this for initialization
    void Awake()
    {
        // A separate parent per instance lets the angle, and the optional random scale, be set
        // without touching the instance's own transform.
        _unitGOParent = new GameObject[particleMaxCount];
        _unitGO = new GameObject[particleMaxCount];

        // unit parent 생성

        for (int a = 0; a < particleMaxCount; a++)
        {
            _unitGOParent[a] = new GameObject();
            _unitGOParent[a].AddComponent<Parent>();
            _unitGOParent[a].transform.parent = gameObject.transform;
            _unitGOParent[a].transform.localPosition = Vector3.zero;

            _unitGO[a] = Instantiate(particle[Random.Range(0, particle.Length)]);
            _unitGO[a].transform.parent = _unitGOParent[a].transform;

            if (isRandomScale)
            {
                float s = Random.Range(particleMinSize, particleMaxSize);
                // x and y share one random size while z stays 1.
                _unitGOParent[a].transform.localScale = Vector3.right * s + Vector3.up * s + Vector3.forward;
            }

            _unitGO[a].SetActive(false);
        }
    }


    void OnEnable()
    {
        _count = 0;
        // Starting at intervalFrame makes the first tick after enable fire at once, and the ring
        // restarts at index 0.
        _waitFrame = intervalFrame;
    }


    void FixedUpdate()
    {
        _waitFrame++;

        if(_waitFrame >= intervalFrame)
        {
            _waitFrame = 0;

            if (isOneShot)
            {
                for (int a = 0; a < particleMaxCount; a++)
                {
                    _unitGOParent[a].transform.localEulerAngles = Vector3.forward * Random.Range(0f, 360f);
                    // Instances that are still active also get a new angle.
                    _unitGO[a].SetActive(true);
                }
            }
            else
            {
                _unitGOParent[_count].transform.localEulerAngles = Vector3.forward * Random.Range(0f, 360f);
                _unitGO[_count].SetActive(true);

                _count++;
                if (_count >= particleMaxCount)
                {
                    _count = 0;
                }
            }
        }
    }
}
