/*
 * A one-shot edit-mode tool that, on Awake, decides which column sides of the PathSprite tiles
 * under this object are visible and adds shadows for them, then removes itself in Start. Delete
 * first gives each sprite that has a PathColumnSprite child, and that child too, a MeshCollider so
 * camera raycasts can hit them. It then probes left and right of each such sprite through the main
 * camera. Finally it strips every MeshCollider under the given transform, including any that were
 * there before.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class DeleteHideColumns : MonoBehaviour {
    private GameObject _shadow;

    void Awake(){
        // The shadow prefab must resolve under a Resources folder, since each visible side
        // instantiates it.
        _shadow = Resources.Load("Play/BG/tileShadow") as GameObject;
        Delete(this.transform);
    }

    void Start(){
        // Runs after Awake's work and removes only this component, so the scene keeps the
        // generated shadows and deletions.
        DestroyImmediate(this);
    }

    void Delete(Transform tf){
        List<GameObject> tempDeleteList = new List<GameObject>();
        List<PathSprite> tempShadowList = new List<PathSprite>();
        PathSprite[] spriteList = GetComponentsInChildren<PathSprite>();
        foreach(PathSprite sprite in spriteList){
            Transform sideSprite = null;
            if((sideSprite=sprite.transform.FindChild("PathColumnSprite")) != null){
                sprite.gameObject.AddComponent<MeshCollider>();
                sideSprite.gameObject.AddComponent<MeshCollider>();
                tempDeleteList.Add(sprite.gameObject);
                tempShadowList.Add(sprite);
            }
        }
        foreach(PathSprite sprite in tempShadowList){
            int checkTimes = 0;
            // Casts through the screen point of a spot 3.5 units left of and 2.9 below the sprite,
            // then keeps the nearest of all hits, since RaycastAll returns hits in no set order.
            Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(sprite.transform.position + Vector3.left*3.5f + Vector3.down*(2.9f)));
            RaycastHit[] tempList = Physics.RaycastAll(ray);
            RaycastHit hit = tempList[0];
            float maxDistance = 10000000f;
            foreach(RaycastHit tempHit in tempList){
                if(tempHit.distance < maxDistance){
                        maxDistance = tempHit.distance;
                        hit = tempHit;
                    }
            }
            // A nearest hit that is not a column means this side is covered and counts toward
            // deletion. A hit on this sprite's own column means the side shows, so it gets a
            // shadow. A hit on another sprite's column also counts as covered.
            if(hit.collider != null && hit.collider.gameObject.name != "PathColumnSprite")
                checkTimes++;
            else if(hit.collider.transform.parent == sprite.transform){
                GameObject tempShadow = Instantiate(_shadow) as GameObject;
                Transform tempTransform = tempShadow.GetComponent<Transform>();
                tempTransform.parent = sprite.transform;
                if(sprite.myFloor > 1){
                    int i = sprite.myFloor-1;
                    // Walks down one floor (2.828426 units) per step from myFloor-1 while the
                    // probe hits something other than a column, and stops at a column or at empty
                    // space.
                    while(true){
                        ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(sprite.transform.position + Vector3.left*3.5f + Vector3.down*(2.9f+(i*2.828426f))));
                        Physics.Raycast(ray, out hit);
                        if(hit.collider != null && hit.collider.gameObject.name != "PathColumnSprite")
                            i--;
                        else
                            break;
                    }
                    // With i untouched, (i+1) equals myFloor, which matches the single-floor
                    // branch: myFloor 1 gives y = -3.171573 - 2.828426 ≈ -6. Each step that lowers
                    // i in the loop raises the shadow one floor.
                    tempTransform.position = new Vector3(0.475f, -3.171573f-((i+1)*2.828426f), -2.5f)+sprite.transform.position;
                }
                else
                    tempTransform.position = new Vector3(0.475f, -3.171573f-(sprite.myFloor*2.828426f), -2.5f)+sprite.transform.position;
                // Mirrored sprites (negative x scale) turn the shadow 180 degrees about y; the
                // right side below makes the opposite choice.
                if(sprite.transform.localScale.x < 0)
                    tempTransform.eulerAngles = new Vector3(0f, 180f, 63.4f);
                else
                    tempTransform.eulerAngles = new Vector3(0f, 0f, 63.4f);
                tempTransform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
                checkTimes++;
            // The same probe on the right side, with the x offset and the rotation mirrored.
            ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(sprite.transform.position + Vector3.right*3.5f + Vector3.down*(2.9f)));
            tempList = Physics.RaycastAll(ray);
            hit = tempList[0];
            maxDistance = 10000000f;
            foreach(RaycastHit tempHit in tempList){
                if(tempHit.distance < maxDistance){
                        maxDistance = tempHit.distance;
                        hit = tempHit;
                    }
            }
            if(hit.collider != null && hit.collider.gameObject.name != "PathColumnSprite")
                checkTimes++;
            else if(hit.collider.transform.parent == sprite.transform){
                GameObject tempShadow = Instantiate(_shadow) as GameObject;
                Transform tempTransform = tempShadow.GetComponent<Transform>();
                tempTransform.parent = sprite.transform;
                if(sprite.myFloor > 1){
                    int i = sprite.myFloor-1;
                    while(true){
                        ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(sprite.transform.position + Vector3.right*3.5f + Vector3.down*(2.9f+(i*2.828426f))));
                        Physics.Raycast(ray, out hit);
                        if(hit.collider != null && hit.collider.gameObject.name != "PathColumnSprite")
                            i--;
                        else
                            break;
                    }
                    tempTransform.position = new Vector3(-0.475f, -3.171573f-((i+1)*2.828426f), -2.5f)+sprite.transform.position;
                }
                else
                    tempTransform.position = new Vector3(-0.475f, -3.171573f-(sprite.myFloor*2.828426f), -2.5f)+sprite.transform.position;
                if(sprite.transform.localScale.x < 0)
                    tempTransform.eulerAngles = new Vector3(0f, 0f, 63.4f);
                else
                    tempTransform.eulerAngles = new Vector3(0f, 180f, 63.4f);
                tempTransform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
                checkTimes++;
            // With both sides covered, every column under the sprite is removed.
            if(checkTimes >= 2){
                    List<GameObject> tempList1 = new List<GameObject>();
                    foreach(PathColumnSprite column in sprite.GetComponentsInChildren<PathColumnSprite>())
                        tempList1.Add(column.gameObject);
                    foreach(GameObject deleteObject in tempList1)
                        DestroyImmediate(deleteObject);
                }
        }
        // Colliders are removed only after all probes, since each later probe needs the colliders
        // added above.
        MeshCollider[] child = tf.GetComponentsInChildren<MeshCollider>();
        foreach(MeshCollider delete in child)
            DestroyImmediate(delete);
    }

}
