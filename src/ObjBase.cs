/*
 * Base for scene objects that caches its GameObject and Transform and keeps a small registry of
 * components looked up by name. Awake is guarded so it runs once, whether Unity calls it or the go
 * getter or GetComp triggers it early, and it registers the preLoadComps arrays pair by pair.
 * Position, angle and scale writes go through p_TfManager and activation goes through
 * ParallelManager, each skipped when that instance is missing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjBase : FixedUpdateBase
{
    private GameObject _go;
    [HideInInspector]
    public Transform tf;
    public string[] preLoadCompNames;
    public Component[] preLoadComps;
    public string objName;

    /// <summary>
    /// Calling Awake here lets code use go before Unity has woken the object.
    /// </summary>
    public GameObject go
    {
        get
        {
            if (_go ==  null) { Awake(); }

            return _go;
        }
    }
    
    public struct ObjBaseInform
    {
        public string compName;
        public Component comp;
        public ObjBaseInform(string compName_, Component comp_)
        {
            compName = compName_;
            comp = comp_;
        }
    }
    
    /// <summary>
    /// Name-to-component pairs, created on the first AddComp or DelComp; lookup is a linear scan by
    /// exact name, and the first match wins.
    /// </summary>
    private List<ObjBaseInform> _unknownCompInforms;
    

    private bool _isAwaked = false;
    protected void Awake()
    {
        if (_isAwaked) { return; }
        _isAwaked = true;
        _go = gameObject;
        tf = transform;

        // preLoadCompNames must be at least as long as preLoadComps, because pairs are matched by
        // index.
        if (preLoadComps != null) {
            for (int i = 0; i < preLoadComps.Length; i++) {
                AddComp(preLoadCompNames[i], preLoadComps[i]);
            }
        }
        
    }

    public bool isActive;
    
    protected void OnEnable()
    {
        isActive = true;
    }
    
    protected void OnDisable()
    {
        isActive = false;
    }

    /// <summary>
    /// Returns the index of the entry with that name and its component, or -1 and null.
    /// </summary>
    private int GetComp(string compName, out Component comp)
    {
        for (int i = 0; i < _unknownCompInforms.Count; i++) {
            if (_unknownCompInforms[i].compName.CompareTo(compName) == 0) {
                comp = _unknownCompInforms[i].comp;
                return i;
            }
        }
        
        
        
        comp = null;
        return -1;
    }
    /// <summary>
    /// Returns null when nothing was registered, the name is absent, or the component is not a T.
    /// </summary>
    public T GetComp<T> (string compName)  where T : Component
    {
		if (_isAwaked == false) {
			Awake();
		}

        if (_unknownCompInforms == null) {
            return null;
        }
        
        Component comp;
        GetComp(compName, out comp);
        if (comp != null) {
            return comp as T;
        } else {
            return null;
        }
    }


    public T AddComp<T>(string compName, Component comp) where T: Component
    {
        AddComp(compName, comp);
        return comp as T;
    }

    /// <summary>
    /// An existing name is overwritten in place, so names stay unique; any failure is logged rather
    /// than thrown.
    /// </summary>
    private void AddComp(string compName, Component comp)
    {
        if (_unknownCompInforms == null) {
            _unknownCompInforms = new List<ObjBaseInform>(5);
        }
        
        try {
            Component tL;
            int deleteIdx = GetComp(compName, out tL);
            if (deleteIdx >= 0) {
                _unknownCompInforms[deleteIdx] = new ObjBaseInform(compName, comp);
            } else {
                _unknownCompInforms.Add(new ObjBaseInform(compName, comp));
            }
        } catch {
            Debug.LogError("AddComp Err! " + go.name + ", " + compName + ", " + comp);
        }
    }

    public bool DelComp(string compName)
    {
        if (_unknownCompInforms == null) {
            _unknownCompInforms = new List<ObjBaseInform>(5);
        }
        
        for (int i = 0; i < _unknownCompInforms.Count; i++) {
            if (_unknownCompInforms[i].compName.CompareTo(compName) == 0){
                _unknownCompInforms.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
    
    
    #region About Pre Load Component
    /// <summary>
    /// Grows both arrays by one and appends the pair. Only the first Awake reads these arrays, so
    /// entries added later are not registered; AddComp&lt;T&gt; registers at once.
    /// </summary>
    public void AddPreLoadComp(string compName, Component comp)
    {
        if (preLoadComps == null) {
            preLoadCompNames = new string[1];
            preLoadComps = new Component[1];   
            preLoadCompNames[0] = compName; 
            preLoadComps[0] = comp;
        } else {
            Component[] tpreLoadComps = new Component[preLoadComps.Length + 1];
            string[] tpreLoadCompNames = new string[preLoadComps.Length + 1];
            for (int i = 0; i < preLoadCompNames.Length; i++) {
                tpreLoadComps[i] = preLoadComps[i];
                tpreLoadCompNames[i] = preLoadCompNames[i]; 
            }
            tpreLoadComps[preLoadCompNames.Length] = comp;
            tpreLoadCompNames[preLoadCompNames.Length] = compName;
            preLoadComps = tpreLoadComps;
            preLoadCompNames = tpreLoadCompNames;
        }
    }
    #endregion
    
    public Vector3 pos
    {
        set
        {
            if(p_TfManager.Instance != null) {
                p_TfManager.Instance.LocalPos(tf, value);
            }
        }
    }
    
    public Vector3 angle
    {
        set
        {
            if(p_TfManager.Instance != null) {
                p_TfManager.Instance.LocalAngle(tf, value);
            }
        }
    }

    public void addAngle(Vector3 val)
    {
        if(p_TfManager.Instance != null) {
            p_TfManager.Instance.AddAngle(tf, val);
        }
    }
    
    public Vector3 scale
    {
        set
        {
            if(p_TfManager.Instance != null) {
                p_TfManager.Instance.LocalScale(tf, value);
            }
        }
    }
    
    
    /// <summary>
    /// Exceptions from ParallelManager are swallowed, so a failed toggle is silent.
    /// </summary>
    public void SetActive(bool isActive)
    {
        try {
            if(Singleton<ParallelManager>.Instance != null) {
                Singleton<ParallelManager>.Instance.SetActive(go, isActive);
            }
        } catch {
        }
    }
    
    public void SetName(string str)
    {
        objName = str;
        if(go == null) {
            gameObject.name = str;
        } else {
            go.name = str;
        }
    }
}
