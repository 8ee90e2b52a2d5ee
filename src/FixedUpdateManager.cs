/*
 * Keeps two registries of FixedUpdateBase objects and drives them from Unity's loop: one gets
 * MyFixedUpdate each physics step, but only in play scenes and not while a scene is loading; the
 * other gets MyUpdate every frame in every scene. Add methods return a slot index that the caller
 * must pass back to the matching Del method. Freed slots are filled with a placeholder and reused
 * first. Both registries are emptied on each scene unload, so indices from an earlier scene must
 * not be used again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldaNix;

public class FixedUpdateManager : Singleton<FixedUpdateManager>
{
    /// <summary>
    /// Each expansion grows an array by this many slots.
    /// </summary>
    const int BUNDLE_COUNT = 32;

    // scene transfering flag
    bool _isLoadingScene = false;

    FixedUpdateBase _tempFUB = null;

    // only play scene
    FixedUpdateBase[] _fixedUpdateBases_OnlyPlayScene = null;
    /// <summary>
    /// Freed slots are reused last-freed-first before the pointer grows.
    /// </summary>
    Stack<int> _deletedIdxs_fu_p = null;
    /// <summary>
    /// Count of slots ever handed out in this scene; the loops run up to it, freed slots included.
    /// </summary>
    int _pointer_fu_p = 0;

    // to all scenes
    FixedUpdateBase[] _updateBases = null;
    Stack<int> _deletedIdxs_u = null;
    int _pointer_u = 0;

    private void Awake()
    {
        DontDestroyOnLoad(this);
        _instance = this;

        // Freed slots point at this component instead of null, so the loops never hit null.
        _tempFUB = gameObject.AddComponent<FixedUpdateBase>();

        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnLoaded;

        // Builds the empty registries at startup; this also sets the loading flag until
        // sceneLoaded fires.
        OnSceneUnLoaded(UnityEngine.SceneManagement.SceneManager.GetActiveScene());
    }
    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        _isLoadingScene = false;
    }
    void OnSceneUnLoaded(UnityEngine.SceneManagement.Scene scene)
    {
        // Pauses the play-scene FixedUpdate loop until OnSceneLoaded clears this.
        _isLoadingScene = true;


        // only play scene
        _pointer_fu_p = 0;
        _fixedUpdateBases_OnlyPlayScene = new FixedUpdateBase[0];
        _deletedIdxs_fu_p = new Stack<int>();

        // to all scenes
        _pointer_u = 0;
        _updateBases = new FixedUpdateBase[0];
        _deletedIdxs_u = new Stack<int>();
    }

    void Update()
    {
        for (int i = 0; i < _pointer_u; i++)
        {
            // This loop does not check the loading flag.
            _updateBases[i].MyUpdate();
        }
    }
    void FixedUpdate()
    {
        if (_isLoadingScene)
            return;

        // scene is not play scene ignore 'only play scene'
        if (!TaldaNixManager.IsNotPlayScene)
        {
            for (int i = 0; i < _pointer_fu_p; i++)
            {
                _fixedUpdateBases_OnlyPlayScene[i].MyFixedUpdate();
            }
        }
    }

    /// <summary>
    /// FixedUpdate On Play Scene
    /// </summary>
    /// <param name="fixedUpdateBase"></param>
    /// <returns></returns>
    public int AddOnlyPlaySceneFixedUpdate(FixedUpdateBase fixedUpdateBase)
    {
        int pushIdx;
        if (_deletedIdxs_fu_p.Count > 0)
        {
            pushIdx = _deletedIdxs_fu_p.Pop();
        }
        else
        {
            pushIdx = _pointer_fu_p++;
        }

        // An empty array grows before index 0 is stored (0 >= -1). With length 32, index 31 grows
        // it to 64 first, so the last slot stays unused.
        if (pushIdx >= _fixedUpdateBases_OnlyPlayScene.Length -1)
        {
            ExpandStorage_FixedUpdate_OnlyPlayScene();
        }

        _fixedUpdateBases_OnlyPlayScene[pushIdx] = fixedUpdateBase;

        return pushIdx;
    }
    /// <summary>
    /// FixedUpdate On Play Scene
    /// del
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="fixedUpdateBase"></param>
    public void DelOnlyPlaySceneFixedUpdate(int idx, FixedUpdateBase fixedUpdateBase)
    {
        // Ignores the call if the slot now holds another object, e.g. after reuse.
        if(_fixedUpdateBases_OnlyPlayScene[idx] != fixedUpdateBase)
        {
            return;
        }

        _deletedIdxs_fu_p.Push(idx);
        _fixedUpdateBases_OnlyPlayScene[idx] = _tempFUB;
    }

    void ExpandStorage_FixedUpdate_OnlyPlayScene()
    {
        // Copies the old entries into a larger array; unused slots stay null.
        FixedUpdateBase[] buffer = new FixedUpdateBase[_fixedUpdateBases_OnlyPlayScene.Length + BUNDLE_COUNT];

        for (int i = 0; i < _fixedUpdateBases_OnlyPlayScene.Length; i++)
        {
            buffer[i] = _fixedUpdateBases_OnlyPlayScene[i];
        }

        _fixedUpdateBases_OnlyPlayScene = buffer;
    }

    public int AddUpdate(FixedUpdateBase fixedUpdateBase)
    {
        int pushIdx;
        if (_deletedIdxs_u.Count > 0)
        {
            pushIdx = _deletedIdxs_u.Pop();
        }
        else
        {
            pushIdx = _pointer_u++;
        }

        // Same growth rule as the play-scene registry: index 31 of 32 grows it to 64.
        if (pushIdx >= _updateBases.Length - 1)
        {
            ExpandStorage_Update();
        }

        _updateBases[pushIdx] = fixedUpdateBase;

        return pushIdx;
    }
    public void DelUpdate(int idx, FixedUpdateBase fixedUpdateBase)
    {
        if (_updateBases[idx] != fixedUpdateBase)
        {
            return;
        }

        // Same freeing steps as DelOnlyPlaySceneFixedUpdate, for the every-frame registry.
        _deletedIdxs_u.Push(idx);
        _updateBases[idx] = _tempFUB;
    }
    void ExpandStorage_Update()
    {
        FixedUpdateBase[] buffer = new FixedUpdateBase[_updateBases.Length + BUNDLE_COUNT];

        for (int i = 0; i < _updateBases.Length; ++i)
        {
            buffer[i] = _updateBases[i];
        }

        _updateBases = buffer;
    }
}
