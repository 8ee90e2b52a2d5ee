/*
 * Runs two light animations around the corners of a character sprite and skips the work when the
 * same sprite is shown again.
 */
using UnityEngine;
public class ShowCanCompose : MonoBehaviour
{
    public LPositionAnimation[] childsLightAnis;
    private string _preSpriteName;

    public void Show(UICharacterSprite ucs)
    {
        if (this._preSpriteName == ucs.spriteName)
        {
            return;
        }

        this._preSpriteName = ucs.spriteName;
        // Each light gets a five-point closed path over the four vertices; the second traces the
        // first's 0, 1, 3, 2 loop entered at its third corner.
        this.childsLightAnis[0].localPos[0] = ucs._verticeVec[0];
        this.childsLightAnis[0].localPos[1] = ucs._verticeVec[1];
        this.childsLightAnis[0].localPos[2] = ucs._verticeVec[3];
        this.childsLightAnis[0].localPos[3] = ucs._verticeVec[2];
        this.childsLightAnis[0].localPos[4] = ucs._verticeVec[0];
        this.childsLightAnis[1].localPos[0] = ucs._verticeVec[3];
        this.childsLightAnis[1].localPos[1] = ucs._verticeVec[2];
        this.childsLightAnis[1].localPos[2] = ucs._verticeVec[0];
        this.childsLightAnis[1].localPos[3] = ucs._verticeVec[1];
        this.childsLightAnis[1].localPos[4] = ucs._verticeVec[3];
        this.transform.position = ucs.transform.position;
        this.gameObject.SetActive(true);
    }

    public void Reset()
    {
        // Clearing the cached name makes the next Show rebuild the paths even for the same sprite.
        this._preSpriteName = null;
        this.gameObject.SetActive(false);
    }
}
