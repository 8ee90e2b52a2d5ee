/*
 * PvP toggle that moves the camera between this side, at the origin, and the other side, offset by
 * PvpPlayManager.intervalMapPos. It also recolors and relabels the button for the next view.
 */
using UnityEngine;

public class ShowMapItem : MonoBehaviour
{
    public MyDynamicStringSprite informLabel;

    bool _isShowMyMap;
    Location _myCamLocation;
    Vector3 _myCamPos;

    void Awake()
    {
        // Calling OnClick here flips the flag from false to true, so play starts on this side.
        OnClick(null);
        _myCamLocation = Location.normal;
        _myCamPos = Vector3.zero;
    }

    public void OnClick(GameObject none)
    {
        _isShowMyMap = !_isShowMyMap;

        if (_isShowMyMap)
        {
            informLabel.TextColor = Color.red;
            informLabel.Text = "적 진영\n보기";
            if (_myCamLocation == Location.normal)
            {
                if (_myCamPos.x > PvpPlayManager.intervalMapPos.x - 10f)
                    _myCamPos = Vector3.zero;
            }
            PlayManager.Instance.TranslateCamLocation(Location.normal, true, Vector3.zero);
        }
        else
        {
            informLabel.TextColor = Color.green;
            informLabel.Text = "내 진영\n보기";
            _myCamLocation = PlayManager.Instance.MyLocation;
            // The camera's location and position are saved each time it moves to the other side.
            _myCamPos = PlayManager.Instance.MainCam.transform.position;
            PlayManager.Instance.TranslateCamLocation(Location.normal, true, PvpPlayManager.intervalMapPos);
        }
    }
}
