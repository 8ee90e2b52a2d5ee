/*
 * Loads the atlas or material for either an NGUI sprite or a SpriteBase from asset bundles by name
 * and assigns it when the component wakes. AddNGUIData and AddSBData pick which of the two targets
 * is held, clearing the other's fields. Loading happens only in Awake, so data added after Awake
 * is not loaded here.
 */
using UnityEngine;
using AssetBundles;

public class AtlasSetter : MonoBehaviour
{
    [SerializeField]
    private bool isFastLoad = false;
    [SerializeField]
    private UISprite nguiSprite;
    [SerializeField]
    private string nguiAtlas;
    [SerializeField]
    private SpriteBase sb;
    [SerializeField]
    private string sbAtlas;
    [SerializeField]
    private string sbMaterial;

    public bool IsFastLoad
    {
        get { return isFastLoad; }
    }

    public UISprite NGUISprite
    {
        get{ return nguiSprite; }
    }

    public string NGUIAtlas
    {
        get{ return nguiAtlas; }
    }

    public SpriteBase SB
    {
        get{ return sb; }
    }

    public string SBAtlas
    {
        get{ return sbAtlas; }
    }

    public string SBMaterial
    {
        get{ return sbMaterial; }
    }
    public string GetNGUIAltasName()
    {
        return nguiAtlas;
    }

    /// <summary>
    /// Rejects a null sprite or an empty atlas name with a log and leaves all fields unchanged;
    /// otherwise clears the SpriteBase fields, so SetResData takes the NGUI branch.
    /// </summary>
    public void AddNGUIData(UISprite nguiSprite, string nguiAtlas)
    {
        if (nguiSprite == null || string.IsNullOrEmpty(nguiAtlas)) {
            Debug.Log("AtlasSetter.AddNGUIData >>>> No Data!!");
            return;
        }

        this.nguiSprite = nguiSprite;
        this.nguiAtlas = nguiAtlas;
        this.sb = null;
        this.sbAtlas = null;
        this.sbMaterial = null;
    }

    /// <summary>
    /// Only the SpriteBase is checked; if both names are null or empty, SetResData loads nothing
    /// for it.
    /// </summary>
    public void AddSBData(SpriteBase sb, string sbAtlas, string sbMaterial)
    {
        if(sb == null)
        {
            Debug.Log("AtlasSetter.AddSBData >>>> No Data!!");
            return;
        }

        this.nguiSprite = null;
        this.nguiAtlas = null;
        this.sb = sb;
        this.sbAtlas = sbAtlas;
        this.sbMaterial = sbMaterial;
    }

    void Awake()
    {
        SetResData();
    }

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    private void SetResData()
    {
        // The NGUI branch runs only while the sprite has no atlas yet; a sprite that already has
        // one falls through to the SpriteBase check.
        if (nguiSprite != null && nguiSprite.atlas == null) {
            // The NGUI path always loads through the callback and ignores isFastLoad.
            AssetBundleManager.LoadAsset<GameObject>(nguiAtlas, 
            x => 
            {
                nguiSprite.atlas = x.GetComponent<UIAtlas>();
            });
        }
        else if (sb != null) {
            // A non-empty atlas name wins; the material is loaded only when the atlas name is
            // empty.
            if (!string.IsNullOrEmpty(sbAtlas)) {
                if (isFastLoad) {
                    // FastLoadAsset returns the asset directly, so the atlas is assigned and
                    // refreshed before Awake returns.
                    GameObject obj = AssetBundleManager.FastLoadAsset<GameObject>(sbAtlas);
                    sb.atlas = obj.GetComponent<UIAtlas>();
                    sb.Refresh();
                }
                else {
                    // The atlas is assigned and refreshed only once the callback runs.
                    AssetBundleManager.LoadAsset<GameObject>(sbAtlas, 
                        x => 
                        {
                            sb.atlas = x.GetComponent<UIAtlas>();
                            sb.Refresh();
                        });
                }
            }
            else if (!string.IsNullOrEmpty(sbMaterial)) {
                if (isFastLoad) {
                    Material mat = AssetBundleManager.FastLoadAsset<Material>(sbMaterial);
                    sb.spriteMaterial = mat;
                    sb.Refresh();
                }
                else {
                    AssetBundleManager.LoadAsset<Material>(sbMaterial, 
                        x => 
                        {
                            sb.spriteMaterial = x;
                            sb.Refresh();
                        });
                }
            }
        }
    }
}
