/*
 * Lets a particle system draw as an NGUI widget. A coroutine started on Awake and on enable moves
 * the object tree to the panel's layer after a short wait. It then sets the particle renderer's
 * render queue from the widget's draw call and gives the draw call the particle material. The
 * object is activated after a further wait. OnFill emits one quad covering the widget, and the
 * material property returns the particle's shared material.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
[RequireComponent( typeof(ParticleSystem))]
/// <summary>
/// 파티클이펙트 UI적지원
/// </summary>
public class UIEffectEmitterWidget : UIWidget {

    private ParticleSystem particle;
    private Material effectMaterial;
	private GameObject effectGO;

    /// <summary>
    /// Set after the first registration attempt, even when drawCall was still null then, so later
    /// runs skip the render queue step.
    /// </summary>
    private bool		m_bRegMaterial = false;


     
     void OnDestroy()
     {
     	DestroyLink.Play(this);
     }
     
	protected override void Awake()
	{
        base.Awake();

        effectGO = gameObject;

		particle = GetComponent<ParticleSystem>();
		
		// Kept as the shared material; the material property returns it.
		effectMaterial = particle.GetComponent<Renderer>().sharedMaterial;
		StartCoroutine("PlayEffect");

	}

	protected override void OnStart() {

		base.OnStart();

	}


    private IEnumerator PlayEffect( )
    {

        // The layer and material hookup wait 0.01 seconds, and the object is activated 0.1 seconds
        // after that.
        yield return new WaitForSeconds(0.01f);

        RecursiveChangeLayer(effectGO);

		OnSetEffectMatsToDrawCall();
        
        yield return new WaitForSeconds(0.1f);
        
        effectGO.SetActive(true);

    }

    void RecursiveChangeLayer(GameObject go)
    {
        // Needs the widget to have a panel; every child is moved to the panel's layer as well.
        go.layer = this.panel.gameObject.layer;

        for (int ii = go.transform.childCount, icnt = 0; icnt < ii; ++icnt)
        {
            Transform child = go.transform.GetChild(icnt);

            RecursiveChangeLayer(child.gameObject);

        }
    }

    void OnSetEffectMatsToDrawCall()
    {
        if (m_bRegMaterial == false)
			RegisterEffectMaterial();

        if (drawCall != null)
        {
			// The draw call is given the particle material, not a widget atlas material.
			drawCall.baseMaterial = effectMaterial;
        }

    }


    private void RegisterEffectMaterial()
    {

        RecursiveGetEffectMaterial(effectGO);

        m_bRegMaterial = true;
    }

    void RecursiveGetEffectMaterial(GameObject go)
    {
        
		if (drawCall != null)
		{	
			// Renderer.material gives this renderer its own material instance, so the queue change
			// does not touch the shared material held in effectMaterial.
			particle.GetComponent<Renderer>().material.renderQueue = this.drawCall.finalRenderQueue;
		}
        
    }
    
	void Update()
	{
		base.Update();
	}

	protected override void OnEnable() {

        base.OnEnable();

        StartCoroutine("PlayEffect");
	}


	protected override void OnDisable() {

        base.OnDisable();

	}

	public override Material material
	{
		get 
		{
			return effectMaterial;
		}
	}
	
	
    /// <summary>
    /// Emits one quad: vertices go bottom-left, top-left, top-right, bottom-right from
    /// drawingDimensions (left, bottom, right, top), UVs span the whole texture, and every vertex
    /// takes the widget colour with its final alpha.
    /// </summary>
    public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
    {
        var r1 = drawingDimensions; 
        var r2 = new Vector4(0, 0, 1, 1);
        

        verts.Add(new Vector3(r1.x, r1.y));
        verts.Add(new Vector3(r1.x, r1.w));
        verts.Add(new Vector3(r1.z, r1.w));
        verts.Add(new Vector3(r1.z, r1.y));

        uvs.Add(new Vector2(r2.x, r2.y));
        uvs.Add(new Vector2(r2.x, r2.w));
        uvs.Add(new Vector2(r2.z, r2.w));
        uvs.Add(new Vector2(r2.z, r2.y));

        var col = color;
        col.a = finalAlpha;
        Color32 c = col;
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
    }
}
