/*
 * A pooled floating number: Number stores a value that the next OnEnable shows, the object rises
 * 0.075 units per physics step, and after timerFrame steps it returns to the pool under its
 * GameObject name.
 */
using UnityEngine;

public sealed class CoinAnimation : ObjBase {
    public  NumberSprite		numberSprite;

    private int 				count = 0;
    public	int 				timerFrame = 60;

    private int 				_value;
    private bool 				_isReqShow;

    private string s_MyName = "coin";

    void Start()
    {
        s_MyName = this.gameObject.name;
    }

    void OnEnable()
    {
        base.OnEnable();

        if (!_isReqShow)
        {
            return ;
        }

        _isReqShow = false;
        this.numberSprite.UpdateNumber (false, _value);
    }

    void FixedUpdate() {
        this.tf.position += Vector3.up * 0.075f;

        this.count++;
        if (this.count >= this.timerFrame) {
            this.count = 0;

            // count is reset before the push, so a reused coin starts its timer from zero.
            BaseObjPoolManager.HidePush (s_MyName, this);
        }
    }

    public void Number (int value) {
        this._isReqShow = true;
        this._value = value;
    }
}
