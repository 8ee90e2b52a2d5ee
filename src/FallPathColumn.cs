/*
 * An edit-mode tool that lowers every PathSprite with a column by one floor, recursing into
 * children first, and then removes itself.
 */
using UnityEngine;


[ExecuteInEditMode]
public class FallPathColumn : MonoBehaviour {

    void Awake(){
        FallColumn(this.transform);
    }

    void Start(){
        DestroyImmediate(this);
    }

    void FallColumn(Transform tf){
        foreach(Transform child in tf)
            FallColumn(child);
        PathSprite sprite = tf.GetComponent<PathSprite>();
        if(sprite == null)
            return;
        PathColumnSprite side = null;
        if(tf.FindChild("PathColumnSprite") == null)
            return;
        side = tf.FindChild("PathColumnSprite").GetComponent<PathColumnSprite>();
        // Within 1.1 floors the column is removed and the sprite is remade under its name plus
        // "0"; e.g. with floorHeight 16, SideHeight 17 is removed and 32 becomes 16.
        if(side.SideHeight <= side.floorHeight*1.1f){
            sprite.ReMake(sprite.spriteName+"0");
            DestroyImmediate(side.gameObject);
        }
        else
            side.SideHeight -= side.floorHeight;
        sprite.myFloor--;
        // The local drop is floorHeight/16 units.
        tf.localPosition += (Vector3.down*side.floorHeight*0.0625f);
    }
}
