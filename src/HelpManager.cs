/*
 * Loads help topics from a JSON text resource at Start into a dictionary keyed by integer id.
 * ShowHelp maps a stage type to a topic and a starting category, then opens HelpWindow on them.
 * GetManager finds the instance lazily by GameObject name.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpManager : MonoBehaviour
{
    static HelpManager _instance = null;

    [SerializeField]
    HelpWindow window;

    Dictionary<int, HelpData> data = new Dictionary<int, HelpData>();

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    /// <summary>
    /// Returns null when no object named HelpManager exists, and retries the lookup on each call
    /// until it succeeds.
    /// </summary>
    public static HelpManager GetManager()
    {
        if (_instance == null)
        {
            GameObject go = GameObject.Find("HelpManager");

            if (go != null)
            {
                _instance = go.GetComponent<HelpManager>();
            }
            else
            {
                return null;
            }
        }

        return _instance;
    }

    void Start()
    {
        ReadData();
    }

    void ReadData()
    {
        TextAsset file = Resources.Load("Lobby/Help/data") as TextAsset;
        Prime31.JsonObject root = Prime31.Json.decode(file.text) as Prime31.JsonObject;

        // Each top-level key must parse as an integer, and its value supplies the title,
        // categoryCount and two name prefixes.
        foreach( KeyValuePair<string, object> kvp in root as Dictionary<string, object> )
        {
            HelpData dat = new HelpData();
            string key = kvp.Key;
            Dictionary<string, object> val = kvp.Value as Dictionary<string, object>;

            dat.title = val[ "title" ] as string;

            // The unboxing cast requires categoryCount to come out of the decoder as a long.
            long categoryCount = (long)val[ "categoryCount" ];

            for( int i = 0; i < categoryCount; i++ )
            {
                HelpCategoryData catDat = new HelpCategoryData();
                // Names are the prefix plus a 1-based number: with count 2 and prefix P, the
                // entries are P1 and P2.
                catDat.name = ( val[ "categoryTextPrefix" ] as string ) + ( i + 1 );
                catDat.prefab = ( val[ "prefabPrefix" ] as string ) + ( i + 1 );
                dat.categoryDatas.Add( catDat );
            }

            // int.Parse throws on a non-numeric key, leaving only the topics loaded before it.
            data.Add( int.Parse( key ), dat );
        }
    }

    public void ShowHelp( int type ) // StageType
    {
        int idx = 0;
        int sidx = 0;
        StageType t = (StageType)type;

        // Maps the stage to a topic id (idx) and a start category (sidx). The main, book and post
        // lobbies, and any unlisted stage, show nothing.
        switch( t )
        {
            case StageType.StageType_MainLobby:
            case StageType.StageType_CharacBookLobby:
            case StageType.StageType_PostLobby:
                return;
            case StageType.StageType_AbillityLobby:
                idx = 9;
                break;
            case StageType.StageType_CharacLobby:
                idx = 0;
                break;
            case StageType.StageType_SkillPointLobby:
                idx = 3;
                break;
            case StageType.StageType_WeaponLobby:
                idx = 2;
                break;
            case StageType.StageType_ArtifactLobby:
                idx = 1;
                break;
            case StageType.StageType_ShopLobby:
                idx = 10;
                break;
            case StageType.StageType_SelectStageLobby:
            case StageType.StageType_StageInformLobby:
                idx = 4;
                break;
            case StageType.StageType_SelectChallengeLobby:
            case StageType.StageType_ClimbTopLobby:
                idx = 6;
                break;
            case StageType.StageType_AbyssLobby:
                idx = 6;
                sidx = 1;
                break;
            case StageType.StageType_GoddessLobby:
                idx = 8;
                break;
            case StageType.StageType_WorldMapLobby:
                idx = 4;
                sidx = 0;
                break;
            case StageType.StageType_GuerrillaShopLobby:
                idx = 5;
                sidx = 2;
                break;
            default:
                return;
        }

        // The chosen id must exist in the loaded data, or the dictionary lookup throws.
        window.Show( data[ idx ], sidx );
    }
}
