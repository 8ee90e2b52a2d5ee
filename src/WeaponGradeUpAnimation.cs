/*
 * Plays the grade-up presentation, swapping the lobby's normal cameras for its direct cameras
 * while visible and filling up to three material sprites plus the result sprite from weapon
 * atlases. ShowWeaponGradeupAnimation stores the upgraded weapon and activates the object, which
 * triggers the camera swap in OnEnable. ShutDownWeaponGradeupAnimation deactivates it, so
 * OnDisable restores the cameras, and then reopens the weapon info window for the stored weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponGradeUpAnimation : MonoBehaviour
{
    public UISprite[] matWeaponSprites;
    public UISprite resultWeaponSprite;

    WeaponData _tempWd;

    void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    private void OnEnable()
    {
        foreach (Camera cam in LobbyManager.Instance.normalCams)
        {
            cam.enabled = false;
        }

        foreach (Camera cam in LobbyManager.Instance.directCams)
        {
            cam.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors OnEnable step for step, so the lobby returns to its normal cameras whenever this
    /// object is hidden.
    /// </summary>
    private void OnDisable()
    {
        foreach (Camera cam in LobbyManager.Instance.normalCams)
        {
            cam.enabled = true;
        }

        foreach (Camera cam in LobbyManager.Instance.directCams)
        {
            cam.gameObject.SetActive(false);
        }
    }

    public void ShowWeaponGradeupAnimation(WeaponData wd, List<int> matIds)
    {
        _tempWd = wd;

        for(int i = 0;i < matIds.Count;i++){
            print(matIds[i]);

            // Negative ids are skipped, leaving that slot's sprite as it was.
            if(matIds[i] >= 0){
                System.Action<int> act = (index) =>
                {
                    GameManager.Instance.GetWeaponAtlas(matIds[index], (atlas) =>
                    {
                        matWeaponSprites[index].atlas = atlas;
                        matWeaponSprites[index].spriteName = matIds[index].ToString();
                        matWeaponSprites[index].MakePixelPerfect();
                    });
                };

                // Atlases arrive through a callback, so the sprite name and size are set only once
                // the atlas is available.
                act(i);
            }
        }

        // Each callback reads its own copy of the slot index, even if it runs after the loop ends.
        for(int i = matIds.Count;i < 3;i++){
            int slot = i;
            // Slots past the supplied materials, up to index 2, show the "none" sprite from atlas
            // 499; with three or more ids this loop does nothing.
            GameManager.Instance.GetWeaponAtlas(499, (atlas) =>
            {
                matWeaponSprites[slot].atlas = atlas;
                matWeaponSprites[slot].spriteName = "none";
                matWeaponSprites[slot].MakePixelPerfect();
            });
        }

        GameManager.Instance.GetWeaponAtlas(wd.weaponId, (atlas) =>
        {
            resultWeaponSprite.atlas = atlas;
            resultWeaponSprite.spriteName = wd.weaponId.ToString();
            resultWeaponSprite.MakePixelPerfect();
        });

        gameObject.SetActive(true);
    }

    public void ShutDownWeaponGradeupAnimation()
    {
        gameObject.SetActive(false);

        // Relies on _tempWd set by ShowWeaponGradeupAnimation, so Show must have run first.
        WeaponLobby.Instance.weaponWindow.weaponInformWindow.ShowWeaponInform(_tempWd, -1, WeaponInformType.gradeUp);
    }
}
