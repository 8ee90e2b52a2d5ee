/*
 * Pools randomly picked particle prefabs and, every intervalFrame fixed ticks, shows them at
 * random offsets within plus or minus range of this object. Awake builds and hides the pool once,
 * OnEnable rewinds the counters, and FixedUpdate either reuses units one at a time in ring order
 * or rerolls the whole pool at once. A maxShowCount above 0 caps the single spawns. OnDestroy
 * destroys every pooled unit, whether parented here or not.
 */
using System;
using UnityEngine;

public class GenerateRandom : MonoBehaviour
{
	/// <summary>
	/// True leaves the units unparented and places them by world position offset from this
	/// transform; false parents them here and places them by local offsets.
	/// </summary>
	public bool isNotMyChild;

	public bool isRandomScale;

	public bool isOneShot;

	public GameObject[] particle;

	public int particleMaxCount;

	public int maxShowCount;

	public float particleMinSize;

	public float particleMaxSize;

	public Vector2 range;

	public int intervalFrame;

	private GameObject[] _unitGO;

	private Transform _tf;

	private int _count;

	private int _intervalFrame;

	private int _showCount;

	private bool _isFinished;

	private bool _isAwaked;

	public bool IsAwaked
	{
		get
		{
			return this._isAwaked;
		}
	}

	public GenerateRandom()
	{
	}

	public void Awake()
	{
		// Lets outside code call the public Awake again without building a second pool.
		if (this._isAwaked)
		{
			return;
		}
		this._isAwaked = true;
		this._tf = base.GetComponent<Transform>();
		this._unitGO = new GameObject[this.particleMaxCount];
		for (int i = 0; i < this.particleMaxCount; i++)
		{
			// The int overload of Random.Range excludes its upper bound, so every prefab index
			// from 0 to Length-1 can be chosen.
			this._unitGO[i] = UnityEngine.Object.Instantiate<GameObject>(this.particle[UnityEngine.Random.Range(0, (int)this.particle.Length)]);
			if (!this.isNotMyChild)
			{
				this._unitGO[i].transform.parent = base.gameObject.transform;
			}
			if (this.isRandomScale)
			{
				float single = UnityEngine.Random.Range(this.particleMinSize, this.particleMaxSize);
				// Only x and y get the random size and z stays 1; with sizes 0.5 to 2 a unit might
				// get (1.3, 1.3, 1).
				this._unitGO[i].transform.localScale = Vector3.right * single + Vector3.up * single + Vector3.forward;
			}
			else
			{
				this._unitGO[i].transform.localScale = Vector3.one;
			}
			this._unitGO[i].SetActive(false);
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < this.particleMaxCount; i++)
		{
			UnityEngine.Object.Destroy(this._unitGO[i]);
		}
		this.particle = null;
		this._unitGO = null;
		this._tf = null;
	}

	private void OnEnable()
	{
		this._count = 0;
		// Starting at intervalFrame makes the first tick spawn at once; with intervalFrame 3,
		// later spawns fall on every third tick.
		this._intervalFrame = this.intervalFrame;
		if (this.maxShowCount > 0)
		{
			this._showCount = 0;
			this._isFinished = false;
		}
	}

	private void FixedUpdate()
	{
		if (this._isFinished)
		{
			return;
		}
		this._intervalFrame++;
		if (this._intervalFrame >= this.intervalFrame)
		{
			this._intervalFrame = 0;
			if (!this.isOneShot)
			{
				if (!this.isNotMyChild)
				{
					this._unitGO[this._count].transform.localPosition = Vector3.right * UnityEngine.Random.Range(-this.range.x, this.range.x) + Vector3.up * UnityEngine.Random.Range(-this.range.y, this.range.y);
				}
				else
				{
					this._unitGO[this._count].transform.position = this._tf.position + Vector3.right * UnityEngine.Random.Range(-this.range.x, this.range.x) + Vector3.up * UnityEngine.Random.Range(-this.range.y, this.range.y);
				}
				this._unitGO[this._count].SetActive(true);
				this._count++;
				// Wrapping reuses the oldest unit: with 5 units, the sixth spawn moves unit 0 even
				// if it is still showing.
				if (this._count >= this.particleMaxCount)
				{
					this._count = 0;
				}
				if (this.maxShowCount > 0)
				{
					this._showCount++;
					if (this._showCount >= this.maxShowCount)
					{
						this._isFinished = true;
					}
				}
			}
			else
			{
				for (int i = 0; i < this.particleMaxCount; i++)
				{
					if (!this.isNotMyChild)
					{
						this._unitGO[i].transform.localPosition = Vector3.right * UnityEngine.Random.Range(-this.range.x, this.range.x) + Vector3.up * UnityEngine.Random.Range(-this.range.y, this.range.y);
					}
					else
					{
						this._unitGO[i].transform.position = this._tf.position + Vector3.right * UnityEngine.Random.Range(-this.range.x, this.range.x) + Vector3.up * UnityEngine.Random.Range(-this.range.y, this.range.y);
					}
					this._unitGO[i].SetActive(true);
				}
			}
		}
	}

	public void SetParticlesTweenColor(Color32 fromCol, Color32 toCol)
	{
		// Only the first unit is checked, so the loop expects every unit to carry both TweenColor
		// and UISprite.
		if (this._unitGO[0].GetComponent<TweenColor>() == null)
		{
			return;
		}
		GameObject[] gameObjectArray = this._unitGO;
		for (int i = 0; i < (int)gameObjectArray.Length; i++)
		{
			GameObject gameObject = gameObjectArray[i];
			TweenColor component = gameObject.GetComponent<TweenColor>();
			component.@from = fromCol;
			component.to = toCol;
			gameObject.GetComponent<UISprite>().color = fromCol;
		}
	}
}
