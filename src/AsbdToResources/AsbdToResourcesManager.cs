using UnityEngine;
using System.Collections.Generic;
using System;

namespace AsbdToResources
{
  public class AsbdToResourcesManager
  {
        private static readonly string[] needFromAsBd = new string[]
            { "badwords" , "IAB_Products", "IAB_Products_YK", "OneStoreIAB_Products", "LobbyBG", "Season2Mat0"};

        public static bool IsNeedFromAsBd(string assetName)
        {
            if( Array.IndexOf(needFromAsBd, assetName) >= 0)
            {
                return true;
            }

            return false;
        }
		private const int CACHING_ASSET_COUNT = 3;
		private const string basePath = "AsBd_Chinese/";

		private static Dictionary<string, string> _assetPathDic;
		private static List<AssetInform> _cachingAssets;

		private static void Set()
		{
			_cachingAssets = new List<AssetInform>();
			_assetPathDic = new Dictionary<string, string>();

			_assetPathDic.Add("badwords",			"/");

			// character icons
			var count = (GameManager.Instance == null)? 10 : GameManager.Instance.characIconAtlas.Length;
			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("CharacIcons"+i,	"CharacIcons/Atlases/");
			}
			
			// skill icons
			count = (GameManager.Instance == null)? 10 : GameManager.Instance.skillIconAtlas.Length;
			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("SkillIcons"+i,	"Skillicons/Atlases/");
			}

			// 성물 아이콘 추가
			count = 1;
			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("MagicIcons"+i,	"ArtifactIcons/Atlases/");
			}

			// characters
			count = (GameManager.Instance == null)? 50 : GameManager.Instance.characAtlas.Length;
			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("Characs"+i,	"Characs/Atlases/");
				_assetPathDic.Add("PlayCharacs"+i,	"Characs/Atlases/");
			}

			count = (GameManager.Instance == null)? 20 : GameManager.Instance.buffAtlas.Length;
			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("Buffs"+i,	"Play/Buffs/Atlases/");
			}

			count = (GameManager.Instance == null)? 30 : GameManager.Instance.monsterAtlas.Length;
			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("Monsters"+i,	"Monsters/Atlases/");
				_assetPathDic.Add("PlayMonsters"+i,	"Monsters/Atlases/");
			}

			count = (GameManager.Instance == null)? 20 : GameManager.Instance.weaponAtlas.Length;
			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("Weapons"+i,	"Weapons/Atlases/");
			}

			count = 1;
			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("Play_Effect_Black"+i,	"Play/Play_Effect_Black/Atlases/");
			}

			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("Play_Effect_Normal"+i,	"Play/Play_Effect_Normal/Atlases/");
			}
			_assetPathDic.Add("GoldBreath",	"Play/Play_Effect_Normal/Atlases/");


			for(int i = 0; i < count; i++)
			{
				_assetPathDic.Add("Play_Effect_Boss"+i,		"Play/Play_Effect_Boss/Atlases/");
			}

			_assetPathDic.Add("PS114_122_123_217",		"Play/Play_Effect_PS/PS114_122_123_217/Atlases/");
			_assetPathDic.Add("PS118",		"Play/Play_Effect_PS/PS118/Atlases/");
			_assetPathDic.Add("PS127_128_215",		"Play/Play_Effect_PS/PS127_128_215/Atlases/");
			_assetPathDic.Add("PS194_200_210",		"Play/Play_Effect_PS/PS194_200_210/Atlases/");
			_assetPathDic.Add("PS209_216_227",		"Play/Play_Effect_PS/PS209_216_227/Atlases/");
			_assetPathDic.Add("PS201",		"Play/Play_Effect_PS/PS201/Atlases/");
			_assetPathDic.Add("PS202",		"Play/Play_Effect_PS/PS202/Atlases/");
			_assetPathDic.Add("PS203_220",		"Play/Play_Effect_PS/PS203_220/Atlases/");
			_assetPathDic.Add("PS204",		"Play/Play_Effect_PS/PS204/Atlases/");
			_assetPathDic.Add("PS205_206",		"Play/Play_Effect_PS/PS205_206/Atlases/");
			_assetPathDic.Add("PS207",		"Play/Play_Effect_PS/PS207/Atlases/");
			_assetPathDic.Add("PS208",		"Play/Play_Effect_PS/PS208/Atlases/");

			_assetPathDic.Add("Play_LuckShop",	"Play/Play_Luckshop/Atlases/");
			_assetPathDic.Add("Play_Commons",	"Play/Play_Commons/Atlases/");
			_assetPathDic.Add("Play_GameOver",	"Play/Play_Gameover/Atlases/");

			// backgrounds
			_assetPathDic.Add("BG0_0",		"InGame/BG0_Forest/Mats/");
			_assetPathDic.Add("BG_Forest",	"InGame/BG0_Forest/Atlases/");

			_assetPathDic.Add("BG1_0",			"InGame/BG1_Dungeon/Mats/");
			_assetPathDic.Add("BG_Dungeon",		"InGame/BG1_Dungeon/Atlases/");

			_assetPathDic.Add("BG2_0",	"InGame/BG2_Fire/Mats/");
			_assetPathDic.Add("BG2_1",	"InGame/BG2_Fire/Atlases/");
			_assetPathDic.Add("BG_Fire",	"InGame/BG2_Fire/Atlases/");

			_assetPathDic.Add("BG3_0",	"InGame/BG3_Ice/Mats/");
			_assetPathDic.Add("BG_Ice",	"InGame/BG3_Ice/Atlases/");

			_assetPathDic.Add("BG4_0",	"InGame/BG4_Town/Mats/");
			_assetPathDic.Add("BG_Town",	"InGame/BG4_Town/Atlases/");

			_assetPathDic.Add("BG5_0",	"InGame/BG5_BlackTown/Mats/");
			_assetPathDic.Add("BG_BlackTown",	"InGame/BG5_BlackTown/Atlases/");

			_assetPathDic.Add("BG6_0",		"InGame/BG6_FloatCastle/Mats/");
			_assetPathDic.Add("BG_FloatCastle",		"InGame/BG6_FloatCastle/Atlases/");

			_assetPathDic.Add("BG7_0",		"InGame/BG7_Desert/Mats/");
			_assetPathDic.Add("BG_Desert",		"InGame/BG7_Desert/Atlases/");

			_assetPathDic.Add("BG8_0",	"InGame/BG8_Beach/Mats/");
			_assetPathDic.Add("BG_Beach",	"InGame/BG8_Beach/Atlases/");

			_assetPathDic.Add("BG9_0",	"InGame/BG9_Dark/Mats/");
			_assetPathDic.Add("BG_Dark",	"InGame/BG9_Dark/Atlases/");

			_assetPathDic.Add("BG500_0",	"InGame/BG500_DayOfWeek/Mats/");
			_assetPathDic.Add("BG_DayOfWeek",	"InGame/BG500_DayOfWeek/Atlases/");

			_assetPathDic.Add("BG1000_0",	"InGame/BG1000_Abyss/Mats/");
			_assetPathDic.Add("BG_Abyss",	"InGame/BG1000_Abyss/Atlases/");

			_assetPathDic.Add("BG10000_0",	"InGame/BG10000_Descend/Mats/");
			_assetPathDic.Add("BG_Descend",	"InGame/BG10000_Descend/Atlases/");

			_assetPathDic.Add("igdrasil",	"InGame/BG_Etcs/");
			_assetPathDic.Add("SpecialTiles",	"InGame/BG_Etcs/Atlases/");

			// ingame npc Textures
			for(int i = 0; i < 2120; i++)
			{
				if(
					i < 90 ||
					(i >= 100 && i < 190) ||
					(i >= 200 && i < 280) ||
					(i >= 300 && i < 380) ||
					(i >= 400 && i < 990) ||
					(i >= 1020 && i < 2000) ||
					(i >= 2100 && i < 2100))
					continue;

				_assetPathDic.Add("NPC_"+i,	"NPCTextures/");
				_assetPathDic.Add("NPC_"+i+"_A",	"NPCTextures/");
			}

			// lobby npc Textures
			for(int i = 0; i < 8; i++)
			{
				_assetPathDic.Add("LobbyNPC_"+i,		"NPCTextures/");
				_assetPathDic.Add("LobbyNPC_"+i+"_N",	"NPCTextures/");
			}
			
			// items
			_assetPathDic.Add("InventoryItems",		"InventoryItems/Atlases/");

			// shop
			_assetPathDic.Add("ShopImages01",		"ShopImages/Atlases/");
			_assetPathDic.Add("ShopImages02",		"ShopImages/Atlases/");

			// lobby
			_assetPathDic.Add("Abillity",			"Lobby/Abillity/Atlases/");
			_assetPathDic.Add("ChallengeImages",	"Lobby/ChallengeImages/Atlases/");
			_assetPathDic.Add("Lobby",				"Lobby/Lobby/Atlases/");
			_assetPathDic.Add("Lobby1",				"Lobby/Lobby1/Atlases/");
			_assetPathDic.Add("Lobby2",				"Lobby/Lobby2/Atlases/");
			_assetPathDic.Add("Lobby3",				"Lobby/Lobby3/Atlases/");
			_assetPathDic.Add("Lobby_Charac",		"Lobby/Lobby_Charac/Atlases/");
			_assetPathDic.Add("Lobby_Etc",			"Lobby/Lobby_Etc/Atlases/");
			_assetPathDic.Add("Lobby_Main",			"Lobby/Lobby_Main/Atlases/");
			_assetPathDic.Add("Lobby_Weapon",		"Lobby/Lobby_Weapon/Atlases/");
			_assetPathDic.Add("LobbyBG",			"Lobby/LobbyBG/Atlases/");
			_assetPathDic.Add("LobbyEffect_Black",	"Lobby/LobbyEffect_Black/Atlases/");
			_assetPathDic.Add("NewLobby",			"Lobby/NewLobby/Atlases/");
			_assetPathDic.Add("NewLobby1",			"Lobby/NewLobby1/Atlases/");
			_assetPathDic.Add("NewLobby2",			"Lobby/NewLobby2/Atlases/");
			_assetPathDic.Add("NewLobby3",			"Lobby/NewLobby3/Atlases/");
			_assetPathDic.Add("Runes",				"Lobby/Runes/Atlases/");
			_assetPathDic.Add("Season2Mat0",		"Lobby/Season2Mat0/Atlases/");
			_assetPathDic.Add("SmallStages",		"Lobby/SmallStages/Atlases/");
			_assetPathDic.Add("StageLobby",			"Lobby/StageLobby/Atlases/");
			_assetPathDic.Add("titleIcons",			"Lobby/titleIcons/Atlases/");
			_assetPathDic.Add("FullCloud",			"Lobby/WorldClouds/Mats/");
			_assetPathDic.Add("WorldClouds",	    "Lobby/WorldClouds/Atlases/");
			_assetPathDic.Add("WorldBG",		    "Lobby/WorldBG/Atlases/");

			// lobby npc
			_assetPathDic.Add("LobbyNPC",	"NPCs/");

			// lobby npc each
			for(int i = 0;	i < 8; i++)
			{
				_assetPathDic.Add("NPC"+i,		"NPCs/");
			}
			_assetPathDic.Add("NPCMat1",	"NPCs/");
			_assetPathDic.Add("NPCMat2",	"NPCs/");

			// chapterBG
			for(int i = 1;	i <= 10; i++)
			{
				_assetPathDic.Add(string.Format("ChapterBG_{0:00}", i),		"Lobby/ChapterBGs/");
			}

			// chapter commons
			_assetPathDic.Add("ChapterCommons",	"Lobby/Chapters/Atlases/");
			_assetPathDic.Add("bgMat",			"Lobby/Chapters/Mats/");

			// goddess
			_assetPathDic.Add("GoddessEtcs",	"Lobby/GoddessEtcs/Atlases/");
			_assetPathDic.Add("GoddessIller",	"Lobby/GoddessIller/Atlases/");
			_assetPathDic.Add("GoddessIller_S",	"Lobby/GoddessIller_S/Atlases/");
			
			// goddess ills
			for(int i = 1; i <= 10; i++)
			{
				_assetPathDic.Add(string.Format("GoddessIller{0:00}", i),	"Lobby/GoddessIllerTexs/");
			}


			// sounds
			_assetPathDic.Add("soundBGM_appearanceBoss",	"Sounds/BGM_Outgame/");
			_assetPathDic.Add("soundBGM_appearanceBoss1",	"Sounds/BGM_Outgame/");
			_assetPathDic.Add("soundBGM_enterAtmosphere",	"Sounds/BGM_Outgame/");
			_assetPathDic.Add("soundBGM_intro",				"Sounds/BGM_Outgame/");
			_assetPathDic.Add("soundBGM_lightStep",			"Sounds/BGM_Outgame/");
			_assetPathDic.Add("soundBGM_lobbyBGM",			"Sounds/BGM_Outgame/");
			_assetPathDic.Add("soundBGM_lobbyBGM2",			"Sounds/BGM_Outgame/");
			_assetPathDic.Add("soundBGM_startTravel",		"Sounds/BGM_Outgame/");
			_assetPathDic.Add("soundBGM_victoryOfGlory",	"Sounds/BGM_Outgame/");

			_assetPathDic.Add("soundLobby_click",		"Sounds/Lobby/");
			_assetPathDic.Add("soundLobby_collect",		"Sounds/Lobby/");
			_assetPathDic.Add("soundLobby_gameClear",	"Sounds/Lobby/");
			_assetPathDic.Add("soundLobby_gameOver",	"Sounds/Lobby/");
			_assetPathDic.Add("soundLobby_success",		"Sounds/Lobby/");

			_assetPathDic.Add("soundPlay_beHit0",		"Sounds/Play/");
			_assetPathDic.Add("soundPlay_beHit1",		"Sounds/Play/");
			_assetPathDic.Add("soundPlay_click",		"Sounds/Play/");
			_assetPathDic.Add("soundPlay_compose",		"Sounds/Play/");
			_assetPathDic.Add("soundPlay_die",			"Sounds/Play/");
			_assetPathDic.Add("soundPlay_genDoppel",	"Sounds/Playplay/");
			_assetPathDic.Add("soundPlay_getRewards",	"Sounds/Play/");
			_assetPathDic.Add("soundPlay_missionClear",	"Sounds/Play/");
			_assetPathDic.Add("soundPlay_missionFail",	"Sounds/Play/");
			_assetPathDic.Add("soundPlay_monCry",		"Sounds/Play/");
			_assetPathDic.Add("soundPlay_percentFail",	"Sounds/Play/");
			_assetPathDic.Add("soundPlay_percentSuccess","Sounds/Play/");
			_assetPathDic.Add("soundPlay_score",		"Sounds/Play/");

			_assetPathDic.Add("soundPlay_bgm0",			"Sounds/BGM_Ingame/");
			_assetPathDic.Add("soundPlay_bgm1",			"Sounds/BGM_Ingame/");
			_assetPathDic.Add("soundPlay_bgm2",			"Sounds/BGM_Ingame/");
			_assetPathDic.Add("soundPlay_bgm3",			"Sounds/BGM_Ingame/");
			_assetPathDic.Add("soundPlay_bgmBoss0",		"Sounds/BGM_Ingame/");
			_assetPathDic.Add("soundPlay_bgmBoss1",		"Sounds/BGM_Ingame/");
			_assetPathDic.Add("soundPlay_bgmBoss2",		"Sounds/BGM_Ingame/");
			_assetPathDic.Add("soundPlay_bgmBoss3",		"Sounds/BGM_Ingame/");
			
			// IAP
			_assetPathDic.Add("IAB_Products", "IAB_Data/");

#if !USE_ASSETBUNDLE_IOS
			_assetPathDic.Add("IAB_Products_YK", "IAB_Data/");
#endif

			// -> IAB_Data
            _assetPathDic.Add("OneStoreIAB_Products", "IAB_Data/");

			//업적아이콘
			_assetPathDic.Add("AchievementIcons",		"Lobby/AchievementIcons/Atlases/");

		}

    public static void LoadAsset<T>(string assetName, Action<T> callback) where T : UnityEngine.Object
		{
			if(_assetPathDic == null)
				Set();

			string inPath;
			if(!_assetPathDic.TryGetValue(assetName, out inPath))
			{
				callback(null);
				return;
			}

			var inform = _cachingAssets.Find(x => x.assetName == assetName);
			if(inform != null)
			{
				callback(inform.asset as T);
			}
			else
			{
				var asset = UnityEngine.Resources.Load(basePath + inPath + assetName) as T;
				_cachingAssets.Add(new AssetInform(assetName, asset));
				if(_cachingAssets.Count > CACHING_ASSET_COUNT)
					_cachingAssets.RemoveAt(0);

				callback(asset);
			}
		}

    public static T FastLoadAsset<T>(string assetName) where T : UnityEngine.Object
	{
			if(_assetPathDic == null)
				Set();

			string inPath;
			if(!_assetPathDic.TryGetValue(assetName, out inPath))
			{
				return null;
			}

			var inform = _cachingAssets.Find(x => x.assetName == assetName);
			if(inform != null)
			{
				return inform.asset as T;
			}
			else
			{
				var asset = UnityEngine.Resources.Load(basePath + inPath + assetName) as T;
				_cachingAssets.Add(new AssetInform(assetName, asset));
				if(_cachingAssets.Count > CACHING_ASSET_COUNT)
					_cachingAssets.RemoveAt(0);

				return asset;
			}
		}
  }
}
