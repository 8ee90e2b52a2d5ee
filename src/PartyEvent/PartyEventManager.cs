/*
 * Places event prefabs from the "eventprefab" asset bundle into the current scene. The bundle name
 * takes PlayerData's texture-compression suffix; if the bundle isn't loaded, each entry point
 * starts caching it and calls itself again when that finishes. One overload reads "_i.txt"
 * description files and schedules each prefab through a once-per-second coroutine that shows it
 * only inside its time windows. The other overload takes a JSON array and places prefabs at fixed
 * spots in the Lobby and Result scenes. Both attach press and release handlers that go to a single
 * shared PartyEventReceiver.
 */
using AssetBundles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WidgetPos;

namespace PartyEvent
{
    public class PartyEventManager
    {
        /// <summary>
        /// Created on first use and shared by every prefab's handlers.
        /// </summary>
        static PartyEventReceiver _eventReceiver = null;
        public static void LoadEventPrefabs()
        {
            string error;
            LoadedAssetBundle loadedBundle = AssetBundleManager.GetLoadedAssetBundle("eventprefab" + PlayerData.Instance.ab_TextureCompressType
                                                                        , out error );

            if (!string.IsNullOrEmpty(error) || loadedBundle == null)
            {
                AssetBundleManager.CachingAssetBundle("eventprefab" + PlayerData.Instance.ab_TextureCompressType,
                                                       () =>
                                                       {
                                                           LoadEventPrefabs();
                                                       });
                return;
            }

            var itemAssets = loadedBundle.m_AssetBundle.GetAllAssetNames();
            foreach (var itemAsset in itemAssets)
            {
                if (!itemAsset.EndsWith("_i.txt"))
                    continue;

                var sceneInformTxt = loadedBundle.m_AssetBundle.LoadAsset<TextAsset>(itemAsset);
                var objTokens = sceneInformTxt.text.Split(new string[] { "\n" }, StringSplitOptions.None);

                var sceneName = objTokens[0];
                if (sceneName.CompareTo(TaldaNix.TaldaNixManager.CurSceneName) != 0)
                {
                    Debug.Log(sceneName + ", " + TaldaNix.TaldaNixManager.CurSceneName);
                    continue;
                }

                var parentObjName = objTokens[1];
                var parentObj = GameObject.Find(parentObjName);

                if (parentObj == null)
                {
                    Debug.Log("Can't Find - " + parentObjName);
                    continue;
                }

                var informTxt = new List<string>();
                var informStartTime = new List<DateTime>();
                var informEndTime = new List<DateTime>();
                for (int i = 5; i + 2 < objTokens.Length; i += 3)
                {
                    string inform = objTokens[i];
                    // A date that Convert.ToDateTime cannot parse throws, which ends the loop for
                    // all remaining files.
                    var startTime = System.Convert.ToDateTime(objTokens[i + 1]);
                    var endTime = System.Convert.ToDateTime(objTokens[i + 2]);

                    var curTime = GameManager.Instance.CurDateTime;
                    // Only windows that have already ended are dropped; future windows are kept
                    // for the coroutine to wait on.
                    if (curTime < endTime)
                    {
                        informTxt.Add(inform);
                        informStartTime.Add(startTime);
                        informEndTime.Add(endTime);
                    }
                }

                if (informStartTime.Count <= 0)
                    continue;

                // Pairs each description with its prefab by name; for example,
                // "assets/ev/banner_i.txt" gives "assets/ev/banner_o.prefab".
                var itemObjName = itemAsset.Replace("_i.txt", "_o.prefab");
                var itemObj = loadedBundle.m_AssetBundle.LoadAsset<GameObject>(itemObjName);
                if(itemObj == null)
                {
                    Debug.Log("No AssetObj - " + itemObjName);
                    continue;
                }
                itemObj = GameObject.Instantiate(itemObj) as GameObject;

                var trans = itemObj.transform;
                trans.parent = parentObj.transform;

                var objPosTokens = objTokens[2].Split(new string[] { "," }, StringSplitOptions.None);
                // The position is not put on the transform here; it is passed to WidgetPosManager,
                // which places the object.
                var localPos = new Vector3(float.Parse(objPosTokens[0])
                                            , float.Parse(objPosTokens[1])
                                            , float.Parse(objPosTokens[2]));


                var objRotannglesTokens = objTokens[3].Split(new string[] { "," }, StringSplitOptions.None);
                trans.localEulerAngles = new Vector3(float.Parse(objRotannglesTokens[0])
                                                            , float.Parse(objRotannglesTokens[1])
                                                            , float.Parse(objRotannglesTokens[2]));

                var objScaleTokens = objTokens[4].Split(new string[] { "," }, StringSplitOptions.None);
                trans.localScale = new Vector3(float.Parse(objScaleTokens[0])
                                                            , float.Parse(objScaleTokens[1])
                                                            , float.Parse(objScaleTokens[2]));

                // Shown at once; if the first window has not started yet, the coroutine hides it
                // on its first tick.
                WidgetPosManager.SetActive(true, parentObjName, itemObj, localPos);

                // The coroutine runs on GameManager because this class is not a MonoBehaviour, and
                // it stops if that host is destroyed.
                GameManager.Instance.StartCoroutine(_ShowEventPrefab(parentObjName, itemObj, localPos, informTxt, informStartTime, informEndTime));
            }
        }

        public static void LoadEventPrefabs(Prime31.JsonArray ja)
        {
            string error;
            LoadedAssetBundle loadedBundle = AssetBundleManager.GetLoadedAssetBundle("eventprefab" + PlayerData.Instance.ab_TextureCompressType
                                                                        , out error);

            if (!string.IsNullOrEmpty(error) || loadedBundle == null)
            {
                AssetBundleManager.CachingAssetBundle("eventprefab" + PlayerData.Instance.ab_TextureCompressType,
                                                       () =>
                                                       {
                                                           LoadEventPrefabs(ja);
                                                       });
                return;
            }

            for (int i = 0; i < ja.Count; i++)
            {
                // Each element must be a dictionary with "str" and "obj" keys; a missing key
                // throws.
                string inform = (ja[i] as System.Collections.Generic.Dictionary<string, object>)["str"].ToString();
                string objStr = (ja[i] as System.Collections.Generic.Dictionary<string, object>)["obj"].ToString();

                Debug.Log(inform);

                string parentPath = null;
                Vector2 objLocalPos = Vector2.zero;

                // Only the Lobby and Result scenes have a placement; in any other scene,
                // parentPath stays null.
                if (TaldaNix.TaldaNixManager.CurSceneName == "Lobby")
                {
                    parentPath = "2D UI/Anchor/Scene_Main";
                    objLocalPos = new Vector2(-326, 391.7f);
                }
                else if (TaldaNix.TaldaNixManager.CurSceneName == "Result")
                {
                    parentPath = "2D UI/StageResultInformWindow";
                    objLocalPos = new Vector2(-877, 318);
                }

                var parentObj = GameObject.Find(parentPath);

                if (parentObj == null)
                {
                    Debug.Log("Can't Find - " + parentPath);
                    continue;
                }

                var itemObj = loadedBundle.m_AssetBundle.LoadAsset<GameObject>(objStr + ".prefab");
                if (itemObj == null)
                {
                    Debug.Log("No AssetObj - " + objStr);
                    continue;
                }

                itemObj = GameObject.Instantiate(itemObj) as GameObject;

                var trans = itemObj.transform;
                trans.parent = parentObj.transform;
                // These prefabs have no time windows, so they stay shown until something removes
                // them.
                trans.localScale = Vector3.one;

                WidgetPosManager.SetActive(true, parentPath, itemObj, objLocalPos);

                ResetObjInform(itemObj, inform);
            }
        }

        static void OnShowWebviewEvent()
        {
            Debug.Log("sb");
        }

        static void ResetObjInform(GameObject prefab, string informStr)
        {
            // Objects without a BoxCollider get no press handlers.
            if (null == prefab.GetComponent<BoxCollider>())
                return;

            // Unity's == treats a destroyed receiver as null, so a new one is made if the old one
            // was destroyed.
            if (_eventReceiver == null)
            {
                GameObject newReceiver = new GameObject("PartyEventReceiver");
                _eventReceiver = newReceiver.AddComponent<PartyEventReceiver>();
            }

            // NGUI calls the receiver's methods by name: OnPress takes the prefab and the notice
            // text, and OnRelease takes only the prefab.
            var evenPress = new EventDelegate(_eventReceiver, "OnPress");
            evenPress.parameters[0] = new EventDelegate.Parameter(prefab);
            evenPress.parameters[1] = new EventDelegate.Parameter(informStr);

            var trigger = prefab.GetComponent<UIEventTrigger>();
            if (trigger == null)
                trigger = prefab.AddComponent<UIEventTrigger>();


            // New lists replace any handlers already there, so calling this again for the next
            // window swaps the text instead of adding a second handler.
            trigger.onPress = new List<EventDelegate>{
                                     evenPress
                                     };

            var eventRelease = new EventDelegate(_eventReceiver, "OnRelease");
            eventRelease.parameters[0] = new EventDelegate.Parameter(prefab);

            trigger.onRelease = new List<EventDelegate>{
                                     eventRelease
                                     };
        }


        /// <summary>
        /// Walks the time windows in order, checking once per second: a past window hides the
        /// prefab and moves to the next one's text; a future window keeps it hidden; a current
        /// window shows it. For example, with windows 10:00–11:00 and 12:00–13:00, at 11:30 the
        /// first has ended, so the prefab is hidden, and it is shown again at 12:00.
        /// </summary>
        static IEnumerator _ShowEventPrefab(string path, GameObject prefab, Vector3 localPos, List<string> objInforms, List<DateTime> startTimes, List<DateTime> endTimes)
        {
            int startIdx = 0;
            ResetObjInform(prefab, objInforms[startIdx]);
            // Unity's null test also ends the loop once the prefab has been destroyed.
            while (prefab != null &&startIdx < startTimes.Count)
            {                
                var curTime = GameManager.Instance.CurDateTime;
                var startTime = startTimes[startIdx];
                var endTime = endTimes[startIdx];

                if (curTime > endTime) // 종료되면 다음 스텝 존재하면 진행 / 없음 종료이므로 비활성화
                {
                    if (prefab.activeSelf)
                        WidgetPosManager.SetActive(false, path, prefab);

                    startIdx++;
                    if (startIdx < objInforms.Count)
                        ResetObjInform(prefab, objInforms[startIdx]);
                    Debug.Log("NExt Step!");
                }
                else if (curTime < startTime) // 시작전이면 비활성화
                {
                    if (prefab.activeSelf)
                        WidgetPosManager.SetActive(false, path, prefab);
                }
                else if (!prefab.activeSelf) // 활성화
                    WidgetPosManager.SetActive(true, path, prefab, localPos);

                // WaitForSeconds uses scaled time, so with Time.timeScale at zero the checks
                // pause.
                yield return new WaitForSeconds(1f);
            }

            // Hides the prefab after the last window has ended.
            if (prefab != null && prefab.activeSelf)
                WidgetPosManager.SetActive(false, path, prefab);
        }

    }
}
