/// <summary>
/// Queues mesh geometry, mesh colour and NumberSprite value changes under per-list locks so they
/// can be requested from any thread, then applies them in Unity's Update on the main thread. Update
/// handles plain number updates first, then coloured numbers, then vertex and uv updates, then
/// colour updates, so for one mesh queued in both mesh lists the colour list's vertices land last.
/// Entries whose target is null or destroyed are skipped, and every list is emptied after its pass.
/// </summary>
public sealed class p_MeshManager : EmptySingleton<p_MeshManager>
{
    /// <summary>
    /// Holds the arrays by reference, so anything the caller changes in them before the next Update
    /// is what ends up on the mesh.
    /// </summary>
    struct MeshInform
    {
        public UnityEngine.Mesh mesh;
        public UnityEngine.Vector3[] vecs;
        public UnityEngine.Vector2[] uvs;
        public MeshInform(UnityEngine.Mesh mesh_,UnityEngine.Vector3[] vecs_,UnityEngine.Vector2[] uvs_)
        {
            mesh = mesh_;
            vecs = vecs_;
            uvs = uvs_;
        }
    }

    /// <summary>
    /// A colour change with optional geometry; vecs is null when only the colours should change.
    /// </summary>
    struct ColorMeshInform
    {
        public UnityEngine.Mesh mesh;
        public UnityEngine.Color[] cols;
        public UnityEngine.Vector3[] vecs;
        public UnityEngine.Vector2[] uvs;
        public ColorMeshInform(UnityEngine.Mesh mesh_, UnityEngine.Color[] cols_,UnityEngine.Vector3[] vecs_, UnityEngine.Vector2[] uvs_)
        {
            mesh = mesh_;
            cols = cols_;
            vecs = vecs_;
            uvs = uvs_;
        }
    }

    struct UpdateNumberInform
    {
        public NumberSprite ns;
        public int val;
        public UpdateNumberInform(NumberSprite ns_,int val_)
        {
            ns = ns_;
            val = val_;
        }
    }

    struct UpdateColorNumberInform
    {
        public NumberSprite ns;
        public int val;
        public UnityEngine.Color col;
        public UpdateColorNumberInform(NumberSprite ns_, int val_,UnityEngine.Color col_)
        {
            ns = ns_;
            val = val_;
            col = col_;
        }
    }

    System.Collections.Generic.List<MeshInform> _meshInformList;
    System.Collections.Generic.List<ColorMeshInform> _colorMeshInformList;
    System.Collections.Generic.List<UpdateNumberInform> _updateNumberList;
    System.Collections.Generic.List<UpdateColorNumberInform> _updateColorNumberList;

    public override void Awake()
    {
        _instance = this;
        _meshInformList = new System.Collections.Generic.List<MeshInform>();
        _colorMeshInformList = new System.Collections.Generic.List<ColorMeshInform>();
        _updateNumberList = new System.Collections.Generic.List<UpdateNumberInform>();
        _updateColorNumberList = new System.Collections.Generic.List<UpdateColorNumberInform>();
    }
    public override void Update()
    {
        // Checked without the lock as a fast skip; an entry added after the check waits for the
        // next Update.
        if(_updateNumberList.Count>0)
        {
            lock(_updateNumberList)
            {
                for (int i = 0; i < _updateNumberList.Count; i++)
                    if (_updateNumberList[i].ns != null)
                        _updateNumberList[i].ns.UpdateNumber(true, _updateNumberList[i].val);
                _updateNumberList.Clear();
            }
        }
        if (_updateColorNumberList.Count > 0)
        {
            lock (_updateColorNumberList)
            {
                for (int i = 0; i < _updateColorNumberList.Count; i++)
                    if (_updateColorNumberList[i].ns != null)
                        _updateColorNumberList[i].ns.UpdateNumber(true, _updateColorNumberList[i].val,_updateColorNumberList[i].col);
                _updateColorNumberList.Clear();
            }
        }
        if(_meshInformList.Count>0)
        {
            lock(_meshInformList)
            {
                for (int i = 0; i < _meshInformList.Count; i++)
                {
                    MeshInform mInfo = _meshInformList[i];
                    if(mInfo.mesh!=null)
                    {
                        mInfo.mesh.vertices = mInfo.vecs;
                        mInfo.mesh.uv = mInfo.uvs;
                    }
                }
                _meshInformList.Clear();
            }
        }
        if (_colorMeshInformList.Count > 0)
        {
            lock (_colorMeshInformList)
            {
                for (int i = 0; i < _colorMeshInformList.Count; i++)
                {
                    ColorMeshInform mInfo = _colorMeshInformList[i];
                    if (mInfo.mesh != null)
                    {
                        // uvs is only applied together with vecs, so a uv array queued without
                        // vertices is ignored.
                        if (mInfo.vecs != null)
                        {
                            mInfo.mesh.vertices = mInfo.vecs;
                            mInfo.mesh.uv = mInfo.uvs;
                        }
                        // If the colour assignment throws, the error is logged and every vertex
                        // gets cols[0] instead; for a 4-vertex mesh this builds four copies of the
                        // first colour.
                        try
                        {
                            mInfo.mesh.colors = mInfo.cols;
                        }
                        catch (System.Exception e)
                        {
                            UnityEngine.Debug.LogError(e);
                            // Uses the mesh's current vertex count, which already includes any
                            // vertices set just above.
                            int vertLength = mInfo.mesh.vertices.Length;
                            UnityEngine.Color[] c1 = new UnityEngine.Color[vertLength];
                            for (int j = 0; j < c1.Length; j++)
                                c1[j] = mInfo.cols[0];
                            mInfo.mesh.colors = c1;
                        }
                    }
                }
                _colorMeshInformList.Clear();
            }
        }
    }
    public override void FixedUpdate() { }

    public void UpdateMesh(UnityEngine.Mesh mesh,UnityEngine.Vector3[] vecs,UnityEngine.Vector2[] uvs)
    {
        lock(_meshInformList)
        {
            _meshInformList.Add(new MeshInform(mesh, vecs, uvs));
        }
    }

    /// <summary>
    /// vecs and uvs default to null, which makes the entry change colours only.
    /// </summary>
    public void UpdateColorMesh(UnityEngine.Mesh mesh,UnityEngine.Color[] cols,UnityEngine.Vector3[] vecs = null,UnityEngine.Vector2[] uvs = null)
    {
        lock (_colorMeshInformList)
        {
            _colorMeshInformList.Add(new ColorMeshInform(mesh,cols,vecs,uvs));
        }
    }

    /// <summary>
    /// The two overloads feed separate lists, so a plain and a coloured update for one sprite in
    /// the same frame apply plain first, coloured last.
    /// </summary>
    public void UpdateNumber(NumberSprite ns,int val)
    {
        lock(_updateNumberList)
        {
            _updateNumberList.Add(new UpdateNumberInform(ns, val));
        }
    }

    public void UpdateNumber(NumberSprite ns,int val,UnityEngine.Color col)
    {
        lock(_updateColorNumberList)
        {
            _updateColorNumberList.Add(new UpdateColorNumberInform(ns, val,col));
        }
    }

}
