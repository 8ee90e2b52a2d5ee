/*
 * Switches the view between a main camera and a story camera with a short vertical slide. Awake
 * places the two cameras 1000 units apart on y with the main one active. TouchStoryButton flips
 * the target, and Move2Story or Move2Main activates the arriving camera and sets a flag that
 * FixedUpdate acts on. Each fixed step moves both cameras together by 5 units of _count, from 0 up
 * to 100 or back down, then switches off the camera being left.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    private static CameraManager _instance;
    public GameObject mainCam;
    public GameObject storyCam;
    private Transform _mainCamTf;
    private Transform _storyCamTf;
    private bool _isMove2Main;
    private bool _isMove2Story;
    private bool _isMain;
    private Vector3 _mainCamBasePos;
    private Vector3 _storyCamBasePos;
    /// <summary>
    /// Downward offset applied to both cameras from their base positions: 0 is the main-side end
    /// and 100 the story-side end.
    /// </summary>
    private int _count;

    private void Awake()
    {
        _instance = this;
        _mainCamTf = mainCam.GetComponent<Transform>();
        _storyCamTf = storyCam.GetComponent<Transform>();
        _mainCamBasePos = Vector3.back*100f;
        _storyCamBasePos = Vector3.down*1000f + Vector3.back*100f;
        _mainCamTf.position = _mainCamBasePos;
        _storyCamTf.position = _storyCamBasePos;
        mainCam.SetActive(true);
        storyCam.SetActive(false);
        _isMain = true;
    }

    private void OnDestroy()
    {
        Destroy(_instance);
        DestroyLink.Play(this);
    }

    private void OnEnable()
    {
        // Re-enabling puts _count back to 0 without moving the cameras, so the next slide starts
        // from the main-side offset.
        _count = 0;
    }

    private void FixedUpdate()
    {
        if(_isMove2Story)
        {
            // Example: starting from 0, twenty fixed steps of 5 reach 100, where _count is
            // clamped, the flag clears and the main camera is deactivated.
            _count += 5;
            _storyCamTf.position = _storyCamBasePos + Vector3.down * _count;
            _mainCamTf.position = _mainCamBasePos + Vector3.down * _count;
            if(_count >= 100)
            {
                _count = 100;
                _isMove2Story = false;
                mainCam.SetActive(false);
            }
        }
        else if(_isMove2Main)
        {
            _count -= 5;
            _storyCamTf.position = _storyCamBasePos + Vector3.down * _count;
            _mainCamTf.position = _mainCamBasePos + Vector3.down * _count;
            if(_count <= 0)
            {
                _count = 0;
                _isMove2Main = false;
                storyCam.SetActive(false);
            }
        }
    }

    public void TouchStoryButton()
    {
        if (_isMain)
        {
            _isMain = false;
            Move2Story();
        }
        else
        {
            _isMain = true;
            Move2Main();
        }
    }

    public void Move2Main()
    {
        mainCam.SetActive(true);
        // Clearing the opposite flag lets a reversal mid-slide continue from the current _count
        // instead of jumping to an end.
        _isMove2Story = false;
        _isMove2Main = true;
    }

    public void Move2Story()
    {
        storyCam.SetActive(true);
        _isMove2Main = false;
        _isMove2Story = true;
    }

    public static CameraManager Instance
    {
        get { return _instance; }
    }
}
