/*
 * Part of PlayManager covering the time scale, a reference-counted pause and resume, a thread
 * sleep that follows game time, scene-load hooks and some accessors. PauseGame and ResumeGame
 * share timeCount, timeAmount and PausedTimeVal. PauseThread reads PausedTimeVal along with
 * pauseTimeVal, which the TimeScale setter keeps current.
 */
using UnityEngine;
using System;

using System.Security.Cryptography;
using UnityEngine.SceneManagement;

public partial class PlayManager : ManagerBase {
    #region Delegate
    public delegate void ButtonClickAction(ref bool isOk, string methodName, GameObject go);

    public delegate void ComposeAction (ref bool isCan, int charac);

    public delegate void GameClearAction(ref bool isOk, bool isClear);
    #endregion

	#region TimeScale
	public float TimeScale{
		get{
			return _curTimeScale;
		}
		set{
			// The raw value is kept even when negative, while Unity's Time.timeScale is clamped at
			// 0.
			_curTimeScale = value;
            if(_curTimeScale < 0f) {
                Time.timeScale = 0f;
            }
            else {
                Time.timeScale = _curTimeScale;
            }
			// pauseTimeVal is refreshed only for a positive scale, so at 0 it keeps the last
			// reciprocal. A scale of 2 gives 0.5.
			if(Time.timeScale > 0f) {
				pauseTimeVal = 1f / Time.timeScale;
			}
		}
	}

    public float PausedTimeVal { get; set; }
    public float CurUnscaledTime { get; set; }

    public class SoundData
    {
        public AudioClip ac;
        public int count;
        public SoundData(AudioClip ac_, int count_)
        {
            this.ac = ac_;
            this.count = count_;
        }
    }

    public void PauseGame()
    {
        // Nested pauses only count up. The first one saves the current scale in timeAmount, drops
        // the scale to zero and records the unscaled time of the pause.
        timeCount++;
        if(timeCount == 1) {
            timeAmount = TimeScale;
            TimeScale = TimeScale - timeAmount;

            PausedTimeVal = Time.unscaledTime;
        }
    }

    public void ResumeGame()
    {
        timeCount--;
        // Only the resume that brings the count back to zero restores the scale. A scale still
        // near zero is set back to timeAmount; otherwise timeAmount is added to whatever the scale
        // became during the pause.
        if(timeCount == 0) {
            if(_curTimeScale < 0.01f) {
                this.TimeScale = timeAmount;
            }
            else {
                this.TimeScale = TimeScale + timeAmount;
            }
            timeAmount = 0f;

            PausedTimeVal = 0f;
        }
    }

    public void PauseThread(float waitSeconds)
    {
        // The wait is scaled by the reciprocal of the time scale, so 0.5 s at scale 2 sleeps 250
        // ms.
        float val = pauseTimeVal;
        System.Threading.Thread.Sleep(Mathf.RoundToInt(waitSeconds * 1000f * val));
        
        // While paused, the thread polls every 17 ms until ResumeGame clears PausedTimeVal. It
        // then sleeps an extra CurUnscaledTime minus the pause start, a gap measured before the
        // wait.
        if (PausedTimeVal > 0.1f) {
            float timeVal = CurUnscaledTime - PausedTimeVal;
            while (PausedTimeVal > 0.1f) {
                System.Threading.Thread.Sleep(17);
            }

            System.Threading.Thread.Sleep(Mathf.RoundToInt(timeVal * 1000f * val));
        }
    }
	#endregion

	public Vector2 CamMoveVec{
		set{
			_camMoveVec = value; 
		}
	}

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The same two handlers are removed on unload, so each load needs a matching unload or the
        // handlers are added a second time.
        ac_np_waveFinishBonus += GameManager.Instance.UpdateMonAtlasMemory;
        ac_np_waveFinishBonus += GameManager.Instance.UpdateSkillIconAtlasMemory;
    }

    void OnSceneUnLoaded(Scene scene)
    {
        ac_np_waveFinishBonus -= GameManager.Instance.UpdateMonAtlasMemory;
        ac_np_waveFinishBonus -= GameManager.Instance.UpdateSkillIconAtlasMemory;
    }

    public static PlayManager Instance {
        get {
            if(_instance == null) {
                return null;
            }

            return _instance;
        }
	}

    public Location MyLocation{
        get {
            return _location;
        }
    }

    public bool IsFairGame{
        get {
            return _isFairGame;
        }
    }

    public MySecurityInt StageLevel{
        get {
            return _stageLevel;
        }
    }

    public SpotLightImage GetSpotLightImage()
    {
        // Created from the Resources prefab on first use, parented under playUI with zero local
        // position and unit scale, and cached for later calls.
        if(_spotLight == null) {
            GameObject prefab = Resources.Load<GameObject>("Play/UI/Prefabs/SpotLight");
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = playUI.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            _spotLight = go.GetComponent<SpotLightImage>();
            _spotLight.SetCam(UICam);
        }
        
        return _spotLight;
    }
}
