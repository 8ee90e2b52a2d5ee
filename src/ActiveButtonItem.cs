/*
 * Dims or restores a button: the first Awake caches the sprite and label colors, and Active either
 * re-enables the collider with those colors or disables it and halves their RGB.
 */
using UnityEngine;


public class ActiveButtonItem : MonoBehaviour
{
	/**********************************************************************************************/

	public Collider collider;
    public UISprite bgSprite;
    public UILabel textLabel;

	/**********************************************************************************************/

	private Color _preBgColor;
	private Color _preLabelColor;
	
	/// <summary>
	/// Guards Awake so the colors are cached only once, whether Unity runs Awake first or Active
	/// runs it early.
	/// </summary>
	private bool _isAwaked = false; // fixAwake: collider 가 Awake 이전에 접근되어 Null 이 떴다.




	/***********************************************************************************************
	 * local
	 ***********************************************************************************************/
	#region <<< local functions >>>
	void Awake()
    {
        if (_isAwaked)
            return;
        _isAwaked = true;

        _preBgColor = bgSprite.color;
        _preLabelColor = textLabel.color;
    }
    #endregion <<< local functions >>>




    /***********************************************************************************************
     * ext
     ***********************************************************************************************/
    #region <<< ext functions >>>
    public void Active(bool isActive)
    {
		// Runs Awake if it has not run yet, so the cached colors exist before they are used.
		if (!_isAwaked)
			Awake();

        if (isActive)
        {
            collider.enabled = true;
            bgSprite.color = _preBgColor;
            textLabel.color = _preLabelColor;
        }
        else
        {
            collider.enabled = false;
            // Example: the cached color (1, 0.8, 0.6, 1) becomes (0.5, 0.4, 0.3, 1). The alpha is
            // kept, and the result always comes from the cached color, so repeated calls never
            // darken it further.
            bgSprite.color = new Color(_preBgColor.r * 0.5f, _preBgColor.g * 0.5f, _preBgColor.b * 0.5f, _preBgColor.a);
            textLabel.color = new Color(_preLabelColor.r * 0.5f, _preLabelColor.g * 0.5f, _preLabelColor.b * 0.5f, _preLabelColor.a);
        }
    }
    #endregion <<< ext functions >>>
}
