/*
 * Retires a particle effect once it and its child systems have stopped. Every 30 fixed updates it
 * checks IsAlive(true). If the effect has stopped, it either returns the object to a pool, keyed
 * by the name read in Start, or just deactivates it.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool isPushToObjectpool = false;
    public bool isBaseObj = false;
    public bool OnlyDeactivate = false;
    
    private int                 _count = 0;
    private ParticleSystem      _ps;
	private string				s_MyName;	//@@ 미리 이름을 가지고 있자
    private ObjBase             _ob;        //@@ 해당 오브젝트가 ObjBase인 경우 필요

    void Awake()
	{
        _ps = GetComponent<ParticleSystem>();
        // _ob is looked up only when isBaseObj is set, and only that case pushes the object to
        // ParallelManager.
        if (isBaseObj)
        {
            _ob = GetComponent<ObjBase>();
        }
	}

	void OnDestroy()
	{
		_ps = null;
	}
    
	void Start()
	{
		s_MyName = gameObject.name;
	}

	void FixedUpdate()
    {
        _count += 1;
        if (_count >= 30)
        {
            _count = 0;
            
            if(!_ps.IsAlive(true))
            {
                if(isPushToObjectpool)
                {
                    if (isBaseObj == true)
                    {
                        ParallelManager.Instance.Push(s_MyName, _ob);
                    }
                    else
                    {
                        ObjectPoolManager.Push(s_MyName, gameObject);
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
		}
	}
    
}
