/*
 * Queues in-game reminders while the app runs and hands them to the platform's local notifications
 * only when the app pauses. On resume it cancels them all again and drops entries whose time has
 * passed. A single instance is found or created lazily, and Init loads the alarm switches from
 * PlayerPrefs, each defaulting to on.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour
{
	private class NotiData
	{
		public int id;
		public System.DateTime time;
		public string msg;
	}

	private static NotificationManager instance;
	private List<NotiData> datas;

	public static NotificationManager Instance
	{
		get
		{
			// Reuses a scene object named NotificationManager if one exists; only a newly created
			// object is marked to survive scene loads.
			if (instance == null)
			{
				GameObject go = GameObject.Find("NotificationManager");
				if (go == null)
				{
					go = new GameObject("NotificationManager");

					DontDestroyOnLoad(go);
					go.AddComponent<NotificationManager>();
				}
				instance = go.GetComponent<NotificationManager>();
			}

			return instance;
		}
	}

	public string heartFullMsg;
	
	public bool IsNoticeHeartAlarm { get; set; }
	public bool IsNoticeTempleAlarm { get; set; }

	void Awake()
	{
		if (datas == null)
		{
			datas = new List<NotiData>();
		}
	}

	public void Init()
	{
		IsNoticeHeartAlarm = PlayerPrefs.GetInt("IsNoticeHeartAlarm", 1) == 1 ? true : false;
		IsNoticeTempleAlarm = PlayerPrefs.GetInt("IsNoticeTempleAlarm", 1) == 1 ? true : false;
		DefineManager.IsUseMultiThread = PlayerPrefs.GetInt("IsUseMultiThread", 1) == 1 ? true : false;

		heartFullMsg = Localization.Get("@NotiHeartIsFull");

		CancelAllNotiAndRemoveNoti();
	}

	public void AddNotification(int id, string msg, int interval)
	{
		NotiData data = datas.Find(x => x.id == id);
		System.TimeSpan addedTime = System.TimeSpan.FromSeconds(interval);
		System.DateTime eventTime = System.DateTime.Now + addedTime;

		if (data == null)
		{
			data = new NotiData()
			{
				id = id,
				msg = msg,
				time = eventTime
			};

			datas.Add(data);
		}
		else
		{
			// For a repeated id the later due time wins. An entry due in 600 s is kept over a new
			// 300 s request, and its message is also left unchanged.
			if (data.time < eventTime)
			{
				data.msg = msg;
				data.time = eventTime;
			}
		}
	}

	private void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			RegAllNoti();
		}
		else
		{
			CancelAllNotiAndRemoveNoti();
		}
	}

	private void RegAllNoti()
	{
		// The temple switch gates every queued entry, and entries already past due are skipped.
		if (IsNoticeTempleAlarm)
		{
			if (datas == null)
			{
				datas = new List<NotiData>();
			}

			foreach (var data in datas)
			{
				var remainTime = data.time - System.DateTime.Now;
				int remainTimeInt = (int)remainTime.TotalSeconds;
				if (remainTimeInt > 0 && OBROVELPlatformManager.Instance != null)
				{
					OBROVELPlatformManager.Instance.PostLocalNotification(data.msg, remainTimeInt);
				}
			}
		}

		if (IsNoticeHeartAlarm)
		{
			var playerData = PlayerData.Instance;
			if (playerData != null)
			{
				var heart = PlayerData.Instance.heart;
				if (heart != null && heart.maxHeart > heart.curHeart)
				{
					// Each missing heart takes 180 seconds, minus time already passed. With max 5,
					// current 3 and passTime 40, the delay is 2*180-40 = 320 seconds.
					var remainSec = (heart.maxHeart - heart.curHeart) * 180 - heart.passTime;
					if (OBROVELPlatformManager.Instance != null)
					{
						OBROVELPlatformManager.Instance.PostLocalNotification(heartFullMsg, remainSec);
					}
				}
			}
		}
	}

	private void CancelAllNotiAndRemoveNoti()
	{
		if (OBROVELPlatformManager.Instance != null)
		{
			OBROVELPlatformManager.Instance.CancelAllLocalNotifications();
		}

		if (datas != null)
		{
			datas.RemoveAll(noti => noti.time < System.DateTime.Now);
		}
	}
}
