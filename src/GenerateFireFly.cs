/*
 * In Awake, creates particleMaxCount instances of randomly picked prefabs under a new empty child
 * at this object's origin. HideFireFlies and ShowFireFlies switch the whole group by deactivating
 * or activating this object.
 */
using UnityEngine;

public class GenerateFireFly : MonoBehaviour
{
    public int particleMaxCount;
    public GameObject[] particle;

    private GameObject[] _unitGO;


    void OnDestroy()
    {
        particle = null;
        _unitGO = null;
    }


    // Use this for initialization
    void Awake ()
    {
        _unitGO = new GameObject[particleMaxCount];

        // unit parent 생성
        Transform t = GetComponent<Transform>();
        GameObject go = new GameObject();
        go.transform.parent = t;
        go.transform.localPosition = Vector3.zero;

        for (int a = 0; a < particleMaxCount; a++)
        {
            // Random.Range with int arguments excludes the upper bound, so any prefab index from 0
            // to Length-1 can be picked.
            _unitGO[a] = Instantiate(particle[Random.Range(0, particle.Length)]);
            _unitGO[a].transform.parent = go.transform;
        }
    }


    public void HideFireFlies()
    {
        gameObject.SetActive(false);
    }


    public void ShowFireFlies()
    {
        gameObject.SetActive(true);
    }
}
