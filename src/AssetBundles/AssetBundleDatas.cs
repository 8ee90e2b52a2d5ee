/*
 * Builds and serves a static map from asset names to asset bundle file names, and adds small
 * load-operation types. SetDictionary must run first: it reads a tab-separated text asset of
 * per-bundle suffixes, fills a fixed list of asset-to-base-bundle pairs (some counts taken from
 * GameManager atlas arrays), and stores each base name with the texture-compression string and a
 * suffix appended. GetAssetBundleName, GetAllAssetBundleNames, GetLobbyAssetBundleNames and
 * GetPlayAssetBundleNames all read that shared map and return null until it exists. The operation
 * classes are enumerators whose MoveNext reports whether IsDone is still false; the manifest
 * variant hands its loaded manifest to AssetBundleManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Asset bundle path computation example.
/// 
/// 建議把AssetBundleDatas.cs放到非Editor folder
/// </summary>

namespace AssetBundles
{
    /// <summary>
    /// All state is static, so one map serves the whole program and each SetDictionary call
    /// replaces it.
    /// </summary>
    public class AssetBundleDatas
    {
        /// <summary>
        /// False from the start of SetDictionary until its last step, so it also stays false when
        /// building the map throws partway.
        /// </summary>
        public static bool IsSetDictionary // 字典(assetName - assetBundleName) 是否有建立好
        {
            get;
            set;
        }

        /// <summary>
        /// Null before the first SetDictionary call and again while a rebuild runs; every getter
        /// checks for null first.
        /// </summary>
        static Dictionary<string, string> assetNameToAssetBundleNameDict = null;

        public static void SetDictionary(TextAsset textAsset)
        {
            // Cleared before any parsing, so even a failing call leaves the flag false.
            IsSetDictionary = false;

            // Despite its name this maps base bundle names to the suffix each should get. The
            // first text line is the fallback under key "default"; each further line is
            // "bundle<TAB>suffix", extra fields are ignored, lines without a tab are skipped, and
            // only the first line for a bundle counts. Example: text "A\nbuffs\tB\nbuffs\tC" gives
            // default→A and buffs→B; a line keyed "default" never replaces the first line's value.
            Dictionary<string, string> textureCompressTypeDict = new Dictionary<string, string>();
            {
                // Lines are split on "\n" only and no field is trimmed, so any other whitespace
                // stays inside the keys and values.
                string[] strs = textAsset.text.Split(new string[] { "\n" }, System.StringSplitOptions.None);
                // Split always returns at least one element, so strs[0] exists even for an empty
                // text.
                textureCompressTypeDict.Add("default", strs[0]);
                for(int l_ = 1; l_ < strs.Length; ++l_)
                {
                    string[] strTemps = strs[l_].Split(new string[] { "\t" }, System.StringSplitOptions.None);
                    if(strTemps.Length < 2)
                        continue;
                    if(textureCompressTypeDict.ContainsKey(strTemps[0]) == false)
                    {
                        textureCompressTypeDict.Add(strTemps[0], strTemps[1]);
                    }
                }
            }

            // The old map is dropped before the new one is built, so during the rebuild, or after
            // an exception, the getters return null rather than stale names.
            if (assetNameToAssetBundleNameDict != null)
            {
                assetNameToAssetBundleNameDict.Clear();
                assetNameToAssetBundleNameDict = null;
            }

            // 先建立不分語言使用之字典
            Dictionary<string, string> defaultNameToAssetBundleNameDict = new Dictionary<string, string>();

            // Badwords
            defaultNameToAssetBundleNameDict.Add("badwords", "badwords");

            // 角色-icon
            int l_assetCnt = GameManager.Instance.characIconAtlas.Length;
            // Counts follow each GameManager atlas array, so an atlas of length 3 adds
            // CharacIcons0 to CharacIcons2 and an empty one adds none. Dictionary.Add throws on a
            // duplicate key, so every name added in this method must be unique.
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("CharacIcons" + l_1, "characicons");
            }
            // 技能-icon
            l_assetCnt = GameManager.Instance.skillIconAtlas.Length;
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("SkillIcons" + l_1, "skillicons");
            }
            // 魔法-icon
            l_assetCnt = 1;
            // Fixed count of one, which adds only "MagicIcons0".
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("MagicIcons" + l_1, "magicicons");
            }

            // 角色
            l_assetCnt = GameManager.Instance.characAtlas.Length;
            // Each character index gets two names, "Characs" and "PlayCharacs", that share one
            // bundle.
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("Characs" + l_1, "characs");
                defaultNameToAssetBundleNameDict.Add("PlayCharacs" + l_1, "characs");
            }
            // 狀態異常
            l_assetCnt = GameManager.Instance.buffAtlas.Length;
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("Buffs" + l_1, "buffs");
            }
            // 怪物
            l_assetCnt = GameManager.Instance.monsterAtlas.Length;
            // Like the characters, each monster index gets a plain and a "Play" name in the same
            // bundle.
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("Monsters" + l_1, "mons");
                defaultNameToAssetBundleNameDict.Add("PlayMonsters" + l_1, "mons");
            }
            // 道具
            l_assetCnt = GameManager.Instance.weaponAtlas.Length;
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("Weapons" + l_1, "weapons");
            }
            // 特效 - 幸運破碎
            l_assetCnt = 1;
            // The count is set to 1 here and reused by the next two loops, so each effect group
            // adds only index 0.
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("Play_Effect_Black" + l_1, "play_effect_black");
            }
            // 特效 - 一般
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("Play_Effect_Normal" + l_1, "play_effect_normal");
            }
            // An unindexed name placed in the same bundle as the normal effects.
            defaultNameToAssetBundleNameDict.Add("GoldBreath", "play_effect_normal");
            // 特效 - 魔王
            for (int l_1 = 0; l_1 < l_assetCnt; l_1++)
            {
                defaultNameToAssetBundleNameDict.Add("Play_Effect_Boss" + l_1, "play_effect_boss");
            }
            /// 技能
            defaultNameToAssetBundleNameDict.Add("PS114_122_123_217", "play_effect_ps0");
            defaultNameToAssetBundleNameDict.Add("PS118", "play_effect_ps0");
            defaultNameToAssetBundleNameDict.Add("PS127_128_215", "play_effect_ps0");
            defaultNameToAssetBundleNameDict.Add("PS194_200_210", "play_effect_ps0");
            defaultNameToAssetBundleNameDict.Add("PS209_216_227", "play_effect_ps0");
            defaultNameToAssetBundleNameDict.Add("PS201", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("PS202", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("PS203_220", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("PS204", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("PS205_206", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("PS207", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("PS208", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("PS373", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("PS374", "play_effect_ps1");
            defaultNameToAssetBundleNameDict.Add("Play_LuckShop", "play_luckshop");
            defaultNameToAssetBundleNameDict.Add("Play_Commons", "play_commons");
            defaultNameToAssetBundleNameDict.Add("Play_GameOver", "play_gameover");

            // Each ingame_bg bundle has a numbered key "BGn_0" and a descriptive key (bundle 2
            // also has "BG2_1"); GetPlayAssetBundleNames looks up the numbered form.
            defaultNameToAssetBundleNameDict.Add("BG0_0", "ingame_bg_0");
            defaultNameToAssetBundleNameDict.Add("BG_Forest", "ingame_bg_0");
            defaultNameToAssetBundleNameDict.Add("BG1_0", "ingame_bg_1");
            defaultNameToAssetBundleNameDict.Add("BG_Dungeon", "ingame_bg_1");
            defaultNameToAssetBundleNameDict.Add("BG2_0", "ingame_bg_2");
            defaultNameToAssetBundleNameDict.Add("BG2_1", "ingame_bg_2");
            defaultNameToAssetBundleNameDict.Add("BG_Fire", "ingame_bg_2");
            defaultNameToAssetBundleNameDict.Add("BG3_0", "ingame_bg_3");
            defaultNameToAssetBundleNameDict.Add("BG_Ice", "ingame_bg_3");
            defaultNameToAssetBundleNameDict.Add("BG4_0", "ingame_bg_4");
            defaultNameToAssetBundleNameDict.Add("BG_Town", "ingame_bg_4");
            defaultNameToAssetBundleNameDict.Add("BG5_0", "ingame_bg_5");
            defaultNameToAssetBundleNameDict.Add("BG_BlackTown", "ingame_bg_5");
            defaultNameToAssetBundleNameDict.Add("BG6_0", "ingame_bg_6");
            defaultNameToAssetBundleNameDict.Add("BG_FloatCastle", "ingame_bg_6");
            defaultNameToAssetBundleNameDict.Add("BG7_0", "ingame_bg_7");
            defaultNameToAssetBundleNameDict.Add("BG_Desert", "ingame_bg_7");
            defaultNameToAssetBundleNameDict.Add("BG8_0", "ingame_bg_8");
            defaultNameToAssetBundleNameDict.Add("BG_Beach", "ingame_bg_8");
            defaultNameToAssetBundleNameDict.Add("BG9_0", "ingame_bg_9");
            defaultNameToAssetBundleNameDict.Add("BG_Dark", "ingame_bg_9");
            defaultNameToAssetBundleNameDict.Add("BG500_0", "ingame_bg_500");
            defaultNameToAssetBundleNameDict.Add("BG_DayOfWeek", "ingame_bg_500");
            defaultNameToAssetBundleNameDict.Add("BG1000_0", "ingame_bg_1000");
            defaultNameToAssetBundleNameDict.Add("BG_Abyss", "ingame_bg_1000");
            defaultNameToAssetBundleNameDict.Add("BG10000_0", "ingame_bg_10000");
            defaultNameToAssetBundleNameDict.Add("BG_Descend", "ingame_bg_10000");
            defaultNameToAssetBundleNameDict.Add("igdrasil", "ingame_bg_etcs");
            defaultNameToAssetBundleNameDict.Add("SpecialTiles", "ingame_bg_etcs");

            // Ids 0 to 2119 are scanned but only 90–99, 190–199, 280–299, 370–399, 990–1019 and
            // 2000–2119 pass the range checks, 220 ids in all. Each kept id gets its own bundle
            // and two names: 95 gives "NPC_95" and "NPC_95_A", both mapped to "npc_95".
            l_assetCnt = 2120; // 002.Mon 2.1
            for (int l_1 = 0; l_1 < l_assetCnt; ++l_1)
            {
                if (l_1 < 90)
                    continue;
                if (l_1 >= 100 && l_1 < 190)
                    continue;
                if (l_1 >= 200 && l_1 < 280)
                    continue;
                if (l_1 >= 300 && l_1 < 370)
                    continue;
                if (l_1 >= 400 && l_1 < 990)
                    continue;
                if (l_1 >= 1020 && l_1 < 2000)
                    continue;
                defaultNameToAssetBundleNameDict.Add("NPC_" + l_1, "npc_" + l_1);
                defaultNameToAssetBundleNameDict.Add("NPC_" + l_1 + "_A", "npc_" + l_1);
            }

            // Eight lobby NPCs, each with a plain and an "_N" name, all in one shared bundle.
            l_assetCnt = 8; // 002.Mon 4.1
            for (int l_1 = 0; l_1 < l_assetCnt; ++l_1)
            {
                defaultNameToAssetBundleNameDict.Add("LobbyNPC_" + l_1, "lobby_npcs");
                defaultNameToAssetBundleNameDict.Add("LobbyNPC_" + l_1 + "_N", "lobby_npcs");
            }

            // From here most assets come as a pair, the name and the name with "_A", both mapped
            // to the same bundle.
            defaultNameToAssetBundleNameDict.Add("InventoryItems", "inventory_items");
            defaultNameToAssetBundleNameDict.Add("InventoryItems_A", "inventory_items");

            defaultNameToAssetBundleNameDict.Add("ShopImages01", "shop_images_01");
            defaultNameToAssetBundleNameDict.Add("ShopImages01_A", "shop_images_01");
            defaultNameToAssetBundleNameDict.Add("ShopImages02", "shop_images_02");
            defaultNameToAssetBundleNameDict.Add("ShopImages02_A", "shop_images_02");

            defaultNameToAssetBundleNameDict.Add("Abillity", "abillity");
            defaultNameToAssetBundleNameDict.Add("Abillity_A", "abillity");
            defaultNameToAssetBundleNameDict.Add("ChallengeImages", "challenge_images");
            defaultNameToAssetBundleNameDict.Add("ChallengeImages_A", "challenge_images");
            defaultNameToAssetBundleNameDict.Add("Lobby", "lobby");
            defaultNameToAssetBundleNameDict.Add("Lobby_A", "lobby");
            defaultNameToAssetBundleNameDict.Add("Lobby1", "lobby1");
            defaultNameToAssetBundleNameDict.Add("Lobby1_A", "lobby1");
            defaultNameToAssetBundleNameDict.Add("Lobby2", "lobby2");
            defaultNameToAssetBundleNameDict.Add("Lobby2_A", "lobby2");
            defaultNameToAssetBundleNameDict.Add("Lobby3", "lobby3");
            defaultNameToAssetBundleNameDict.Add("Lobby3_A", "lobby3");
            defaultNameToAssetBundleNameDict.Add("Lobby_Charac", "lobby_charac");
            defaultNameToAssetBundleNameDict.Add("Lobby_Charac_A", "lobby_charac");
            defaultNameToAssetBundleNameDict.Add("Lobby_Etc", "lobby_etc");
            defaultNameToAssetBundleNameDict.Add("Lobby_Etc_A", "lobby_etc");
            defaultNameToAssetBundleNameDict.Add("Lobby_Main", "lobby_main");
            defaultNameToAssetBundleNameDict.Add("Lobby_Main_A", "lobby_main");
            defaultNameToAssetBundleNameDict.Add("Lobby_Weapon", "lobby_weapon");
            defaultNameToAssetBundleNameDict.Add("Lobby_Weapon_A", "lobby_weapon");
            defaultNameToAssetBundleNameDict.Add("LobbyBG", "lobby_bg");
            defaultNameToAssetBundleNameDict.Add("LobbyEffect_Black", "lobby_effect_black");
            defaultNameToAssetBundleNameDict.Add("LobbyEffect_Black_A", "lobby_effect_black");
            defaultNameToAssetBundleNameDict.Add("NewLobby", "new_lobby");
            defaultNameToAssetBundleNameDict.Add("NewLobby_A", "new_lobby");
            defaultNameToAssetBundleNameDict.Add("NewLobby1", "new_lobby1");
            defaultNameToAssetBundleNameDict.Add("NewLobby1_A", "new_lobby1");
            defaultNameToAssetBundleNameDict.Add("NewLobby2", "new_lobby2");
            defaultNameToAssetBundleNameDict.Add("NewLobby2_A", "new_lobby2");
            defaultNameToAssetBundleNameDict.Add("NewLobby3", "new_lobby3");
            defaultNameToAssetBundleNameDict.Add("NewLobby3_A", "new_lobby3");
            defaultNameToAssetBundleNameDict.Add("Runes", "runes");
            defaultNameToAssetBundleNameDict.Add("Season2Mat0", "season2mat0");
            defaultNameToAssetBundleNameDict.Add("SmallStages", "small_stages");
            defaultNameToAssetBundleNameDict.Add("SmallStages_A", "small_stages");
            defaultNameToAssetBundleNameDict.Add("StageLobby", "stage_lobby");
            defaultNameToAssetBundleNameDict.Add("StageLobby_A", "stage_lobby");
            defaultNameToAssetBundleNameDict.Add("titleIcons", "title_icons");
            defaultNameToAssetBundleNameDict.Add("titleIcons_A", "title_icons");
            defaultNameToAssetBundleNameDict.Add("FullCloud", "world_clouds");
            defaultNameToAssetBundleNameDict.Add("WorldClouds", "world_clouds");
            defaultNameToAssetBundleNameDict.Add("WorldBG", "world_bg");
            defaultNameToAssetBundleNameDict.Add("LobbyNPC", "npcs");
            // Adds "NPC0" to "NPC7"; these never clash with the "NPC_" keys above because of the
            // underscore.
            for(int l_1 = 0; l_1 < 8; ++l_1) // limit for dynamic string Contents
            {
                defaultNameToAssetBundleNameDict.Add("NPC" + l_1, "npcs");
            }
            defaultNameToAssetBundleNameDict.Add("NPCMat1", "npcs");
            defaultNameToAssetBundleNameDict.Add("NPCMat2", "npcs");
            // The {0:00} format pads to two digits: 1 gives "ChapterBG_01" → "chapter_bg_01", and
            // 10 gives "ChapterBG_10" → "chapter_bg_10".
            for(int l_1 = 1; l_1 <= 10; ++l_1)
            {
                defaultNameToAssetBundleNameDict.Add(string.Format("ChapterBG_{0:00}",l_1),
                                                     string.Format("chapter_bg_{0:00}",l_1));
            }
            defaultNameToAssetBundleNameDict.Add("ChapterCommons", "chapters");
            defaultNameToAssetBundleNameDict.Add("bgMat","chapters");
            defaultNameToAssetBundleNameDict.Add("GoddessEtcs","goddess_etcs");
            defaultNameToAssetBundleNameDict.Add("GoddessIller","goddess_iller");
            defaultNameToAssetBundleNameDict.Add("GoddessIller_S","goddess_iller_s");
            // Same padding, so "GoddessIller01" stays distinct from the unpadded "GoddessIller"
            // key added above.
            for(int l_1 = 1; l_1 <= 10; ++l_1)
            {
                defaultNameToAssetBundleNameDict.Add(string.Format("GoddessIller{0:00}",l_1),
                                                     string.Format("goddess_iller_{0:00}",l_1));
            }
            //bgm_outgame
            defaultNameToAssetBundleNameDict.Add("soundBGM_appearanceBoss", "bgm_outgame");
            defaultNameToAssetBundleNameDict.Add("soundBGM_appearanceBoss1", "bgm_outgame");
            defaultNameToAssetBundleNameDict.Add("soundBGM_enterAtmosphere", "bgm_outgame");
            defaultNameToAssetBundleNameDict.Add("soundBGM_intro", "bgm_outgame");
            defaultNameToAssetBundleNameDict.Add("soundBGM_lightStep", "bgm_outgame");
            defaultNameToAssetBundleNameDict.Add("soundBGM_lobbyBGM", "bgm_outgame");
            defaultNameToAssetBundleNameDict.Add("soundBGM_lobbyBGM2", "bgm_outgame");
            defaultNameToAssetBundleNameDict.Add("soundBGM_startTravel", "bgm_outgame");
            defaultNameToAssetBundleNameDict.Add("soundBGM_victoryOfGlory", "bgm_outgame");
            //sound_lobby
            defaultNameToAssetBundleNameDict.Add("soundLobby_click", "sound_lobby");
            defaultNameToAssetBundleNameDict.Add("soundLobby_collect", "sound_lobby");
            defaultNameToAssetBundleNameDict.Add("soundLobby_gameClear", "sound_lobby");
            defaultNameToAssetBundleNameDict.Add("soundLobby_gameOver", "sound_lobby");
            defaultNameToAssetBundleNameDict.Add("soundLobby_success", "sound_lobby");
            defaultNameToAssetBundleNameDict.Add("soundLobby_fail", "sound_lobby");
            //sound_play
            defaultNameToAssetBundleNameDict.Add("soundPlay_beHit0", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_beHit1", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_click", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_compose", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_die", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_genDoppel", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_getRewards", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_missionClear", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_missionFail", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_monCry", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_percentFail", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_percentSuccess", "sound_play");
            defaultNameToAssetBundleNameDict.Add("soundPlay_score", "sound_play");
            //bgm_ingame
            defaultNameToAssetBundleNameDict.Add("soundPlay_bgm0", "bgm_ingame");
            defaultNameToAssetBundleNameDict.Add("soundPlay_bgm1", "bgm_ingame");
            defaultNameToAssetBundleNameDict.Add("soundPlay_bgm2", "bgm_ingame");
            defaultNameToAssetBundleNameDict.Add("soundPlay_bgm3", "bgm_ingame");
            defaultNameToAssetBundleNameDict.Add("soundPlay_bgmBoss0", "bgm_ingame");
            defaultNameToAssetBundleNameDict.Add("soundPlay_bgmBoss1", "bgm_ingame");
            defaultNameToAssetBundleNameDict.Add("soundPlay_bgmBoss2", "bgm_ingame");
            defaultNameToAssetBundleNameDict.Add("soundPlay_bgmBoss3", "bgm_ingame");

            defaultNameToAssetBundleNameDict.Add("IAB_Products", "iab_products");
            defaultNameToAssetBundleNameDict.Add("IAB_Products_YK", "iab_products");
            defaultNameToAssetBundleNameDict.Add("OneStoreIAB_Products", "onestoreiab_products");

            defaultNameToAssetBundleNameDict.Add("AchievementIcons", "achievement_icons");

            // Without a PlayerData instance the string is ".dxt"; otherwise it is the player's
            // ab_TextureCompressType with every "1_0_0" removed, so a value "x1_0_0" becomes "x".
            string l_textureCompressType = (PlayerData.Instance == null)? ".dxt" : (PlayerData.Instance.ab_TextureCompressType.Replace("1_0_0", string.Empty));
            // The first line of the text asset, used for any bundle the table does not list.
            string l_defaultTextureCompressType = textureCompressTypeDict["default"];

            assetNameToAssetBundleNameDict = new Dictionary<string, string>();
            string l_textureCompressTypeTemp;
            // Final name = base bundle + compression string + that bundle's suffix, or the default
            // suffix when unlisted. Example: compression ".dxt", table buffs→"B", default "A":
            // "buffs" becomes "buffs.dxtB" and "mons" becomes "mons.dxtA".
            foreach(var l_temp in defaultNameToAssetBundleNameDict)
            {
                if(textureCompressTypeDict.TryGetValue(l_temp.Value, out l_textureCompressTypeTemp) == true)   assetNameToAssetBundleNameDict.Add(l_temp.Key, l_temp.Value + l_textureCompressType + l_textureCompressTypeTemp);
                else                                                                                            assetNameToAssetBundleNameDict.Add(l_temp.Key, l_temp.Value + l_textureCompressType + l_defaultTextureCompressType);
            }


            // Set only after every entry has been added to the new map.
            IsSetDictionary = true;
        }

        /// <summary>
        /// Returns the full file name, suffixes included, or null when the map is not built or the
        /// name is unknown; a null assetName throws from ContainsKey.
        /// </summary>
        public static string GetAssetBundleName(string assetName)
        {
            if(assetNameToAssetBundleNameDict == null)
            {
                return null;
            }
            if (assetNameToAssetBundleNameDict.ContainsKey(assetName))
            {
                return assetNameToAssetBundleNameDict[assetName];
            }
            return null;
        }
        /// AssetBundle 遊戲中相關所有檔名
        public static string[] GetAllAssetBundleNames()
        {
            if (assetNameToAssetBundleNameDict == null)
            {
                return null;
            }

            // Many asset names share one bundle, so this collects each distinct value once, in the
            // order the map yields them, using a linear scan of the list per entry.
            List<string> l_allDefFileNameList = new List<string>();

            foreach(var l_temp in assetNameToAssetBundleNameDict)
            {
                bool l_isAlreadyAdd = false;

                for(int l_1 = 0; l_1 < l_allDefFileNameList.Count; ++l_1)
                {
                    if(l_temp.Value.Equals(l_allDefFileNameList[l_1]) == true)
                    {
                        l_isAlreadyAdd = true;
                        break;
                    }
                }
                if(l_isAlreadyAdd == false)
                {
                    l_allDefFileNameList.Add(l_temp.Value);
                }
            }

            return l_allDefFileNameList.ToArray();
        }

        /// AssetBundle 遊戲中Lobby相關所有檔名
        public static string[] GetLobbyAssetBundleNames()
        {
            if (assetNameToAssetBundleNameDict == null)
            {
                return null;
            }

            List<string> l_tempAssetNameList = new List<string>();
            // Cannot be null here, since the map was checked above.
            string[] l_allAssetBundleNames = AssetBundleDatas.GetAllAssetBundleNames();
            for(int l_1 = 0; l_1 < l_allAssetBundleNames.Length; ++l_1)
            {
                // Each test runs on the full name with its suffixes: Contains finds "characs"
                // anywhere, Equals needs the whole name to match, and StartsWith checks only the
                // front. A name passing none of these tests is kept.
                if (l_allAssetBundleNames[l_1].Contains("characs") == true ||
                    l_allAssetBundleNames[l_1].Equals("inventory_items") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("shop_images") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("ingame_bg_") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("npc_") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("goddess_iller_") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("chapter_bg_") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("sound_bgm_") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("sound_lobby") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("sound_play") == true ||
                    l_allAssetBundleNames[l_1].StartsWith("skill_icons_") == true || 
                    l_allAssetBundleNames[l_1].StartsWith("weapons_") == true)
                    continue;

                l_tempAssetNameList.Add(l_allAssetBundleNames[l_1]);
            }

            return l_tempAssetNameList.ToArray();
        }
        /// AssetBundle 遊戲中Play相關所有檔名
        public static string[] GetPlayAssetBundleNames(int thema)
        {
            if (assetNameToAssetBundleNameDict == null)
            {
                return null;
            }
            // thema is written as a decimal number: 3 gives the file name of "ingame_bg_3".
            // Names are taken from the map, so they match the file names built by SetDictionary.
            // A thema the map has no background for (stage 0 gives 100000) keeps "ingame_bg_" + thema.
            string[] l_tempAssetNameList = new string[]{GetAssetBundleName("Play_Commons"),
                                                        GetAssetBundleName("CharacIcons0"),
                                                        GetAssetBundleName("soundPlay_click"),
                                                        GetAssetBundleName("igdrasil"),
                                                        GetAssetBundleName("BG" + thema + "_0") ?? "ingame_bg_" + thema + PlayerData.Instance.ab_TextureCompressType};
            // Always five entries; any of the first four is null when its key is missing, for
            // example "CharacIcons0" when characIconAtlas is empty. The fallback name needs
            // PlayerData.Instance set and appends ab_TextureCompressType as stored, without the
            // "1_0_0" removal or the per-bundle suffix used in SetDictionary.
            return l_tempAssetNameList;
        }
    }

    /// <summary>
    /// Implements IEnumerator so an operation can be yielded from a coroutine, which keeps waiting
    /// while MoveNext returns true; Current is always null.
    /// </summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        /// <summary>
        /// Subclasses advance their work here; callers must keep calling it, since MoveNext does
        /// not.
        /// </summary>
        public abstract bool Update ();
        public abstract bool IsDone ();

        public object Current
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Only reports progress: true while IsDone is false, and false once done.
        /// </summary>
        public bool MoveNext ()
        {
            return !IsDone ();
        }
        /// <summary>
        /// Does nothing, so an operation cannot be restarted.
        /// </summary>
        public void Reset ()
        {
        }
    }
    /// <summary>
    /// Adds typed access to the loaded result on top of the progress contract.
    /// </summary>
    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public abstract T GetAsset<T>() where T : UnityEngine.Object;
    }
    /// <summary>
    /// Wraps an object that is already in hand, so it is finished from the start and needs no
    /// Update work.
    /// </summary>
    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
    {
        Object m_SimulatedObject;

        public AssetBundleLoadAssetOperationSimulation (Object simulatedObject)
        {
            m_SimulatedObject = simulatedObject;
        }

        public override T GetAsset<T>()
        {
            // The as cast gives null when the stored object is not a T.
            return m_SimulatedObject as T;
        }

        // Returns true if more Update calls are required.
        public override bool Update()
        {
            return false;
        }

        public override bool IsDone()
        {
            return true;
        }
    }

    /// <summary>
    /// Each Update runs the base operation first, ignoring its result, and then publishes the
    /// manifest once the request has finished.
    /// </summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
    {
        public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type) : base(bundleName, assetName, type) {}

        public override bool Update()
        {
            base.Update();

            // While there is no request yet, or it is still running, this returns true so the
            // caller keeps updating.
            if (m_Request != null && m_Request.isDone)
            {
                // Every call after the request finishes assigns the manifest again and returns
                // false.
                AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
                return false;
            }
            else
                return true;
        }
    }

	/// <summary>
	/// Pairs a loaded bundle with a count of how many holders use it.
	/// </summary>
	public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;
        public int m_ReferencedCount;
        public LoadedAssetBundle(AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
            // The count starts at 1 rather than 0, so a new entry already counts one user.
            m_ReferencedCount = 1;
        }
    }
}
