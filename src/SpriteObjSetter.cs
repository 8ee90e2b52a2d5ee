/*
 * Holds a sprite object and an atlas name, set in the inspector or through AddSBData. On Awake it
 * loads the atlas from an asset bundle, then assigns its UIAtlas to the sprite object and
 * refreshes it.
 */
using UnityEngine;
using AssetBundles;

/// <summary>
/// SpriteSetter에서 SpriteObject 사용하기 위한 데이터 args
/// </summary>
public class SpriteObjSetter : MonoBehaviour
{
    [SerializeField]
    private SpriteObjBase sb;
    
    [SerializeField]
    private string sbAtlas; 

    public SpriteObjBase SB
    {
        get { return sb; }
    }

    public string SBAtlas
    {
        get { return sbAtlas; }
    }

    public void AddSBData(SpriteObjBase sb, string sbAtlas)
    {
        if (sb == null)
        {
            Debug.Log("SpriteObjSetter.AddSBData >>>> No Data!!");
            return;
        }
        this.sb = sb;
        this.sbAtlas = sbAtlas;
    }

    void Awake()
    {
        // Nothing loads unless both values are set, and only Awake triggers the load, so data from
        // AddSBData takes effect only if it is set before Awake.
        if (sb == null || string.IsNullOrEmpty(sbAtlas))
            return;

        AssetBundleManager.LoadAsset(sbAtlas,
            (GameObject prefab) =>
            {
                sb.atlas = prefab.GetComponent<UIAtlas>();
                sb.Refresh();
            });
    }

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }
}
