/*
 * Runs a scripted cutscene on a UI layer. ShowNaration fades a stack of text labels in one after
 * another and then fades them out together. ActiveAnim runs one effect per call: it toggles scene
 * objects, fades a dim-layer sprite, shakes the first lobby camera, or spawns and moves artifact
 * prefabs. Completion is reported by calling the callback with null, either at once, at the end of
 * a coroutine, or once an activated object turns itself off. The dim layer must be set through
 * SetDimLayer before any dim effect runs. Shake strength and the artifact pool are fields shared
 * between calls, and effect options arrive as strings parsed with float.Parse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogEffectNode : MonoBehaviour
{
    /// <summary>
    /// Each value picks one branch in ActiveAnim; None returns before storing or invoking the
    /// callback.
    /// </summary>
    public enum EffectType
    {
        None,
        ShowOpenLight,
        ShowOpenLights,
        ShowFlickerLight,
        ShowArtifact,
        HideAllArtifacts,
        AllArtifactLighting,
        ArtifactLightScaleAnim,
        MoveArtifactsToCenter,
        ShowComingBlack,
        HideComingBlack,
        RecoverBlack,
        ShowSummon,
        HideSummon,
        ShowSummonDark,
        ShakeCam,
        RecoverShakingAndBlack,
        RecoverShaking,
        ShakePowerUp,
        StopShaking,
        BlueLight,
        Delay,
        EP1End,
        ShowGameTitle,
        End,
        StopBGM,
        PlayBGM,
    }

    /// <summary>
    /// Parent transform that narration labels are attached to.
    /// </summary>
    [SerializeField] private Transform tr;
    /// <summary>
    /// Template cloned with Instantiate whenever more narration lines are requested than labels
    /// exist in the pool.
    /// </summary>
    [SerializeField] private GameObject baseLabel;
    /// <summary>
    /// Completion callback for narration; only the last label's coroutine consumes it.
    /// </summary>
    private Action<GameObject> _callback;

    [SerializeField] private GameObject blueLightNode;
    [SerializeField] private GameObject ep1EndNode;
    [SerializeField] private GameObject titleNode;
    [SerializeField] private GameObject flickerLight;
    [SerializeField] private GameObject openLight;
    [SerializeField] private GameObject openLights;
    [SerializeField] private GameObject summon;
    [SerializeField] private GameObject summonDark;

    [SerializeField] private GameObject artifactPref;
    [SerializeField] private GameObject artifactLightPref;

    /// <summary>
    /// Label pool that grows as needed and never shrinks; labels beyond the current line count are
    /// kept but left transparent.
    /// </summary>
    private List<UILabel> _labels = new List<UILabel>();
    private List<string> _narations = new List<string>();

    /// <summary>
    /// Stays null until SetDimLayer is called, so every dim-layer effect requires that call first.
    /// </summary>
    private UISprite blackBG;
    /// <summary>
    /// Resting alpha that RecoverBlack and RecoverShakingAndBlack fade back to.
    /// </summary>
    private float basicOpacity;

    /// <summary>
    /// Object whose deactivation CheckTargetObj polls for; cleared on every ActiveAnim call.
    /// </summary>
    private GameObject targetObject;
    /// <summary>
    /// Callback of the latest ActiveAnim call, consumed by CheckTargetObj.
    /// </summary>
    private Action<GameObject> animCallback;
    

    public void SetDimLayer(UISprite dimLayer)
    {
        blackBG = dimLayer;
    }

    /// <summary>
    /// Stores the resting opacity and applies it at once through the sprite color's alpha.
    /// </summary>
    public void SetDimOpacity(float opacity)
    {
        basicOpacity = opacity;
        blackBG.color = new Color(1, 1, 1, opacity);
    }

    public void ShowNaration(string[] narations, Action<GameObject> callback)
    {
        _narations.Clear();
        for (int i = 0; i < narations.Length; i++)
            _narations.Add(narations[i]);
        _callback = callback;
        // The loop runs to the larger of the two counts so that every pooled label, including ones
        // unused this time, is made transparent and reset under tr.
        for (int i = 0, count = Mathf.Max(_narations.Count, _labels.Count); i < count; i++)
        {
            if (_labels.Count <= i)
            {
                var labelObj = Instantiate(baseLabel);
                var label = labelObj.GetComponent<UILabel>();
                _labels.Add(label);
            }
            var color = _labels[i].color;
            color.a = 0;
            _labels[i].color = color;
            _labels[i].transform.parent = tr;
            _labels[i].transform.localPosition = Vector3.zero;
            _labels[i].transform.localScale = Vector3.one;
        }
        // This stops every coroutine on this component, so it also ends a running ShakeCam, fades
        // or delays started by ActiveAnim.
        StopAllCoroutines();
        for (int i = 0; i < _narations.Count; i++)
        {
            // Lines are spaced 100 units apart and centered on zero; with three lines the y
            // positions are 100, 0 and -100.
            _labels[i].transform.localPosition = new Vector3(0, 50 * (_narations.Count - 1) - 100 * i, 0);
            StartCoroutine(AnimateLabel(i));
        }
    }

    /// <summary>
    /// Label i waits i seconds, fades in at 2 alpha per second, holds for 2.5 plus (count-1-i)
    /// seconds, then fades out. With three lines, label 0 reaches fade-out at 0+0.5+4.5 = 5 s and
    /// label 2 at 2+0.5+2.5 = 5 s, so all lines fade out together. It uses scaled time, so it
    /// pauses when timeScale is 0.
    /// </summary>
    System.Collections.IEnumerator AnimateLabel(int i)
    {
        // wait
        float acc = 0;
        while (true)
        {
            acc += Time.deltaTime;
            if (acc > 1 * i)
            {
                acc = 0;
                break;
            }
            else
                yield return null;
        }
        _labels[i].text = _narations[i];
        Color color;
        while (true)
        {
            color = _labels[i].color;
            color.a += Time.deltaTime * 2;
            _labels[i].color = color;
            if (color.a >= 1)
            {
                color.a = 1;
                break;
            }
            else
                yield return null;
        }
        while (true)
        {
            acc += Time.deltaTime;
            if (acc > 2.5f + 1 * (_narations.Count - 1 - i))
            {
                acc = 0;
                break;
            }
            else
                yield return null;
        }
        while (true)
        {
            color = _labels[i].color;
            color.a -= Time.deltaTime * 2;
            _labels[i].color = color;
            if (color.a <= 0)
            {
                color.a = 0;
                break;
            }
            else
                yield return null;
        }
        // Only the last line reports completion. The callback is cleared before it is invoked, so
        // the callback can start a new narration with a new callback.
        if (i == _narations.Count - 1 && _callback != null)
        {
            var retVal = _callback;
            _callback = null;
            retVal(null);
        }
    }

    /// <summary>
    /// Passes null options, so it can only be used with effect types that never read opts.
    /// </summary>
    public void ActiveAnim(EffectType type, Action<GameObject> callback)
    {
        List<string> opts = null;
        this.ActiveAnim(type, callback, ref opts);
    }

    public void ActiveAnim(EffectType type, Action<GameObject> callback, ref List<string> opts)
    {
        if (type == EffectType.None)
            return;

        // A CheckTargetObj still running from an earlier call reads these same fields, so it now
        // watches the new target and fires the new callback.
        animCallback = callback;
        targetObject = null;

        switch (type)
        {
            case EffectType.ShowOpenLight:
                openLight.SetActive(true);
                callback(null);
                break;
            case EffectType.ShowOpenLights:
                openLights.SetActive(true);
                callback(null);
                break;
            case EffectType.ShowFlickerLight:
                flickerLight.SetActive(true);
                callback(null);
                break;
            case EffectType.ShowArtifact:
                ShowArtifact(ref opts);
                callback(null);
                break;
            case EffectType.HideAllArtifacts:
                HideAllArtifacts();
                callback(null);
                break;
            case EffectType.AllArtifactLighting:
                AllArtifactLighting();
                callback(null);
                break;
            case EffectType.ArtifactLightScaleAnim:
                ArtifactLightScaleAnim();
                callback(null);
                break;
            case EffectType.MoveArtifactsToCenter:
                // opts[0] is the move duration in seconds; the callback fires when the move ends.
                StartCoroutine(MoveArtifactsToCenter(float.Parse(opts[0]), callback));
                break;
            case EffectType.ShowComingBlack:
                // The callback fires at once, while the fade toward 0.66 alpha continues in the
                // background.
                StartCoroutine(FadeInBlackBG(0.66f));
                callback(null);
                break;
            case EffectType.HideComingBlack:
                blackBG.gameObject.SetActive(false);
                callback(null);
                break;
            case EffectType.RecoverBlack:
                // RecoverBlack only restores the dim layer and leaves ShakeCam running.
                StartCoroutine(RecoverBlack(float.Parse(opts[0]), callback));
                break;
            case EffectType.ShowSummon:
                summon.SetActive(true);
                callback(null);
                break;
            case EffectType.HideSummon:
                summon.SetActive(false);
                callback(null);
                break;
            case EffectType.ShowSummonDark:
                summonDark.SetActive(true);
                callback(null);
                break;
            case EffectType.ShakeCam:
                // The option is scaled by 0.1, so "1" gives 0.1 units of size and x offset per
                // frame step.
                shakeCamPower = float.Parse(opts[0]) * 0.1f;
                // Started by name so that StopCoroutine("ShakeCam") can stop it. The loop reads
                // shakeCamPower on every frame, so later changes take effect while it runs.
                StartCoroutine("ShakeCam");
                callback(null);
                break;
            case EffectType.RecoverShakingAndBlack:
                StartCoroutine(RecoverShakingAndBlack(float.Parse(opts[0]), callback));
                break;
            case EffectType.RecoverShaking:
                StartCoroutine(RecoverShaking(float.Parse(opts[0]), callback));
                break;
            case EffectType.ShakePowerUp:
                // Adds to the current amplitude instead of replacing it.
                shakeCamPower += float.Parse(opts[0]) * 0.1f;
                callback(null);
                break;
            case EffectType.StopShaking:
                StopCoroutine("ShakeCam");
                callback(null);
                break;
            // No callback here; CheckTargetObj calls it once the node deactivates itself.
            case EffectType.BlueLight:
                targetObject = blueLightNode;
                targetObject.SetActive(true);
                break;
            case EffectType.Delay:
                StartCoroutine(DelayTime(float.Parse(opts[0]), callback));
                break;
            case EffectType.EP1End:
                targetObject = ep1EndNode;
                targetObject.SetActive(true);
                break;
            case EffectType.ShowGameTitle:
                targetObject = titleNode;
                targetObject.SetActive(true);
                break;
            case EffectType.End:
                // Both paths report here: FadeOutBlackBG calls the callback after fading, and
                // CheckTargetObj calls animCallback once this object becomes inactive. opts[0] is
                // the fade speed in alpha per second.
                targetObject = gameObject;
                StartCoroutine(FadeOutBlackBG(float.Parse(opts[0]), callback));
                break;
            case EffectType.StopBGM:
                // Background music is only touched outside the "Play" scene, but the callback
                // fires in every scene.
                if (!TaldaNix.TaldaNixManager.IsScene("Play"))
                {
                    LobbySoundManager.Instance.bgmAudio.Stop();
                }
                callback(null);
                break;
            case EffectType.PlayBGM:
                if (!TaldaNix.TaldaNixManager.IsScene("Play"))
                {
                    LobbySoundManager.Instance.bgmAudio.Play();
                }
                callback(null);
                break;
            default:
                break;
        }

        if (targetObject != null)
            StartCoroutine(CheckTargetObj());
    }

    /// <summary>
    /// Waits at least one frame and then checks once per frame. It tests activeSelf, so
    /// deactivating a parent does not end the wait.
    /// </summary>
    System.Collections.IEnumerator CheckTargetObj()
    {
        while (true)
        {
            yield return null;
            if (!targetObject.activeSelf)
                break;
        }
        if (animCallback != null)
        {
            var retVal = animCallback;
            animCallback = null;
            retVal(null);
        }
    }

    /// <summary>
    /// Uses unscaled time, so the delay runs even at timeScale 0. A duration of 0 still waits one
    /// frame.
    /// </summary>
    System.Collections.IEnumerator DelayTime(float duration, Action<GameObject> callback)
    {
        float acc = 0;
        while (acc < duration)
        {
            yield return null;
            acc += Time.unscaledDeltaTime;
        }
        callback(null);
    }

    /// <summary>
    /// Shared shake amplitude that ShakeCam, ShakePowerUp and the recover coroutines all read or
    /// write; 0.01 until an effect sets it.
    /// </summary>
    float shakeCamPower = 0.01f;
    /// <summary>
    /// Each 25-frame cycle moves by -5p, +10p, -10p, +10p and -5p in both size and x. The camera
    /// swings between -5p and +5p and, if the power stays constant, ends each cycle where it
    /// started. Stopping or changing the power mid-cycle leaves whatever offset has built up.
    /// </summary>
    System.Collections.IEnumerator ShakeCam()
    {
        // Without a lobby manager or at least one normal camera, the coroutine ends at once.
        if (LobbyManager.Instance == null || LobbyManager.Instance.normalCams.Length < 1)
            yield break;

        var cam = LobbyManager.Instance.normalCams[0];
        while (true)
        {
            for (int i = 0; i < 5; i++)
            {
                yield return null;
                // Ends quietly if the camera is destroyed mid-shake.
                if (cam == null)
                    yield break;
                cam.orthographicSize -= shakeCamPower;
                cam.transform.position -= Vector3.right * shakeCamPower;
            }
            for (int i = 0; i < 5; i++)
            {
                yield return null;
                if (cam == null)
                    yield break;
                cam.orthographicSize += shakeCamPower * 2;
                cam.transform.position += Vector3.right * shakeCamPower * 2;
            }
            for (int i = 0; i < 5; i++)
            {
                yield return null;
                if (cam == null)
                    yield break;
                cam.orthographicSize -= shakeCamPower * 2;
                cam.transform.position -= Vector3.right * shakeCamPower * 2;
            }
            for (int i = 0; i < 5; i++)
            {
                yield return null;
                if (cam == null)
                    yield break;
                cam.orthographicSize += shakeCamPower * 2;
                cam.transform.position += Vector3.right * shakeCamPower * 2;
            }
            for (int i = 0; i < 5; i++)
            {
                yield return null;
                if (cam == null)
                    yield break;
                cam.orthographicSize -= shakeCamPower;
                cam.transform.position -= Vector3.right * shakeCamPower;
            }
        }
    }

    /// <summary>
    /// Fades linearly from the current alpha back to basicOpacity over the duration in unscaled
    /// seconds. For example, from 0.66 to 0.3 over 2 s gives 0.3 + 0.36 × 0.5 = 0.48 after 1 s.
    /// </summary>
    System.Collections.IEnumerator RecoverBlack(float duration, Action<GameObject> callback)
    {
        float acc = 0;
        float arcDuration = 1f / duration;
        float gapOpacity = blackBG.alpha - basicOpacity;
        while (acc < duration)
        {
            yield return null;
            acc += Time.unscaledDeltaTime;
            // The clamp makes the last frame land exactly on basicOpacity.
            if (acc > duration)
                acc = duration;
            blackBG.color = new Color(1, 1, 1, basicOpacity + gapOpacity * Mathf.Max(0, (duration - acc) * arcDuration));
        }
        callback(null);
    }

    /// <summary>
    /// Runs the same dim fade as RecoverBlack while reducing the shake amplitude linearly to zero,
    /// then stops ShakeCam.
    /// </summary>
    System.Collections.IEnumerator RecoverShakingAndBlack(float duration, Action<GameObject> callback)
    {
        float acc = 0;
        float origin = shakeCamPower;
        float arcDuration = 1f / duration;
        float gapOpacity = blackBG.alpha - basicOpacity;
        while (acc < duration)
        {
            yield return null;
            acc += Time.unscaledDeltaTime;
            if (acc > duration)
                acc = duration;
            blackBG.color = new Color(1, 1, 1, basicOpacity + gapOpacity * Mathf.Max(0, (duration - acc) * arcDuration));
            // The amplitude is derived from the value captured at start, so a ShakePowerUp during
            // recovery is overwritten on the next frame.
            shakeCamPower = origin * (duration - acc) * arcDuration;
        }
        StopCoroutine("ShakeCam");
        callback(null);
    }

    /// <summary>
    /// Same amplitude ramp-down as RecoverShakingAndBlack, with the dim layer left untouched.
    /// </summary>
    System.Collections.IEnumerator RecoverShaking(float duration, Action<GameObject> callback)
    {
        float acc = 0;
        float origin = shakeCamPower;
        float arcDuration = 1f / duration;
        while (acc < duration)
        {
            yield return null;
            acc += Time.unscaledDeltaTime;
            if (acc > duration)
                acc = duration;
            shakeCamPower = origin * (duration - acc) * arcDuration;
        }
        StopCoroutine("ShakeCam");
        callback(null);
    }

    /// <summary>
    /// Activates the dim layer and raises its alpha by 0.1 per unscaled second until it passes the
    /// target, then snaps to it. From 0 to 0.66 this takes about 6.6 s. If the alpha is already
    /// above the target, the first step snaps it down to the target.
    /// </summary>
    System.Collections.IEnumerator FadeInBlackBG(float targetAlpha)
    {
        blackBG.gameObject.SetActive(true);
        targetAlpha = Mathf.Max(0, Mathf.Min(1, targetAlpha));
        while (true)
        {
            blackBG.color = new Color(1, 1, 1, blackBG.alpha + Time.unscaledDeltaTime * 0.1f);
            if (blackBG.alpha > targetAlpha)
            {
                blackBG.color = new Color(1, 1, 1, targetAlpha);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Lowers alpha by speed per unscaled second; at speed 1, 0.66 takes about 0.66 s. The layer
    /// stays active at alpha 0, and the first step is applied before the first yield.
    /// </summary>
    System.Collections.IEnumerator FadeOutBlackBG(float speed, Action<GameObject> callback)
    {
        while (true)
        {
            blackBG.color = new Color(1, 1, 1, blackBG.alpha - Time.unscaledDeltaTime * speed);
            if (blackBG.alpha <= 0)
            {
                blackBG.color = new Color(1, 1, 1, 0);
                break;
            }
            yield return null;
        }
        callback(null);
    }

    /// <summary>
    /// Artifact pool; inactive entries are reused before a new prefab is loaded.
    /// </summary>
    List<GameObject> artifacts = new List<GameObject>();
    /// <summary>
    /// opts[0] is the sprite name, opts[1] the x position and opts[2] the y position; missing
    /// coordinates default to 0. The spawn position given to LoadPrefab is replaced by these
    /// values.
    /// </summary>
    private void ShowArtifact(ref List<string> opts)
    {
        GameObject artifact = null;
        for (int i = 0; i < artifacts.Count; i++)
        {
            if (!artifacts[i].activeSelf)
            {
                artifact = artifacts[i];
                break;
            }
        }
        if (artifact == null)
        {
            artifact = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/artifact", transform.parent, Vector3.up * 100, Vector3.one);
            artifacts.Add(artifact);
        }
        artifact.SetActive(true);
        // Sets the first UISprite found in the artifact or its children.
        artifact.GetComponentInChildren<UISprite>().spriteName = opts[0];
        Vector3 posOption = Vector3.zero;
        if (opts.Count > 1)
            posOption.x = float.Parse(opts[1]);
        if (opts.Count > 2)
            posOption.y = float.Parse(opts[2]);
        artifact.transform.localPosition = posOption;
    }

    /// <summary>
    /// Only deactivates the artifacts; they stay in the pool, and lights already attached stay as
    /// their children.
    /// </summary>
    private void HideAllArtifacts()
    {
        for (int i = 0; i < artifacts.Count; i++)
            artifacts[i].SetActive(false);
    }

    List<GameObject> artifactLights = new List<GameObject>();
    /// <summary>
    /// Attaches a light under the first child of every pooled artifact, inactive ones included.
    /// Repeated calls add more lights, and artifactLights is only ever appended to.
    /// </summary>
    private void AllArtifactLighting()
    {
        for (int i = 0; i < artifacts.Count; i++)
        {
            var artifactLight = GameManager.Instance.LoadPrefab("Tutorial/Prefabs/artifactLight", artifacts[i].transform.GetChild(0), Vector3.zero, Vector3.one);
            artifactLights.Add(artifactLight);
        }
    }

    /// <summary>
    /// Configures only the first light and the first artifact, so AllArtifactLighting must have run
    /// with at least one artifact first. Four scale keys pulse between 1.1 and 1.0. The child's
    /// position animation is turned off and the child is re-centered so the pulse stays in place.
    /// </summary>
    private void ArtifactLightScaleAnim()
    {
        var anim = artifactLights[0].GetComponent<LScaleAnimation_Ignore>();
        anim.localScale = new Vector3[4];
        anim.frame = new int[3];
        anim.easeType = new PosEaseType[3];
        anim.localScale[0] = Vector3.one * 1.1f;
        anim.localScale[1] = Vector3.one * 1.0f;
        anim.localScale[2] = Vector3.one * 1.1f;
        anim.localScale[3] = Vector3.one * 1.0f;
        anim.frame[0] = 0;
        anim.frame[1] = 40;
        anim.frame[2] = 80;
        anim.easeType[0] = PosEaseType.EaseOutCubic;
        anim.easeType[1] = PosEaseType.EaseInCubic;
        anim.easeType[2] = PosEaseType.EaseOutCubic;
        artifacts[0].transform.GetChild(0).GetComponent<LPositionAnimation_Ignore>().enabled = false;
        artifacts[0].transform.GetChild(0).localPosition = Vector3.zero;
    }

    /// <summary>
    /// Scales each artifact's starting local position linearly toward the parent's origin over the
    /// duration in unscaled seconds. For example, a start of (200, 50) over 2 s is (100, 25) after
    /// 1 s. Unlike the other fades, it updates before yielding, so the first step lands in the
    /// calling frame.
    /// </summary>
    System.Collections.IEnumerator MoveArtifactsToCenter(float duration, Action<GameObject> callback)
    {
        float acc = 0;
        float arcDuration = 1f / duration;
        List<Vector3> originPosList = new List<Vector3>();
        for (int i = 0; i < artifacts.Count; i++)
            originPosList.Add(artifacts[i].transform.localPosition);
        while (acc < duration)
        {
            acc += Time.unscaledDeltaTime;
            if (acc > duration)
                acc = duration;
            for (int i = 0; i < artifacts.Count; i++)
                artifacts[i].transform.localPosition = originPosList[i] * (duration - acc) * arcDuration;
            yield return null;
        }
        callback(null);
    }
}
