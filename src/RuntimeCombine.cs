/*
 * Builds a map field from a Resources prefab and merges its meshes into one static mesh on this
 * object. Set instantiates the prefab as a child, plus a second copy at
 * PvpPlayManager.intervalMapPos in PvP. Start takes the child MeshFilters that share the first
 * one's material, orders them by world z, hides the originals and combines them into one mesh with
 * that single material. Only children present when Start runs get merged.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeCombine : MonoBehaviour
{
    public string path;
    
	public void Set(int pathId)
	{
        if (string.IsNullOrEmpty(path))
            return;

		// The resource name is path with the id appended, so id 3 loads path + "3".
		GameObject field = Object.Instantiate(Resources.Load(path + pathId)) as GameObject;
        field.transform.parent = transform;
        field.transform.localPosition = Vector3.zero;
        field.transform.localScale = Vector3.one;

        if (DefineManager.IsPvp)
        {
            field = Object.Instantiate(Resources.Load(path + pathId)) as GameObject;
            field.transform.parent = transform;
            field.transform.localPosition = PvpPlayManager.intervalMapPos;
            field.transform.localScale = Vector3.one;
        }
    }
    

    void Start ()
    {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        List<Material> materils = new List<Material>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        List<CombineInstance> combineList = new List<CombineInstance>();

        // Only this material is kept, so filters using any other material are skipped rather than
        // merged.
        Material firstMaterial = meshFilters[0].GetComponent<MeshRenderer>().sharedMaterial;
        materils.Add(firstMaterial);

        for (int i = 0; i < meshFilters.Length; i++)
        {
            Material material = meshFilters[i].GetComponent<MeshRenderer>().sharedMaterial;
                if (materils.Contains(material) == false)
                    continue;

                CombineInstance ci = new CombineInstance();
                ci.mesh = meshFilters[i].sharedMesh;
                ci.transform = meshFilters[i].transform.localToWorldMatrix;

                // Called directly so its setup runs before the object is deactivated just below.
                PathSprite pathSprite = meshFilters[i].GetComponent<PathSprite>();
                if (pathSprite != null)
                    pathSprite.Start();

                meshFilters[i].gameObject.SetActive(false);

                // The insertion index counts the entries with a larger world z, which keeps the
                // list sorted far to near. For example, z values [5, 2] plus 3 give index 1 and
                // the list [5, 3, 2].
                int infertNum = 0;
                float zValue = ci.transform.m23;
                for(int j = 0; j < combineList.Count; j++)
                {
                    if (combineList[j].transform.m23 > zValue)
                        infertNum++;
                }
                combineList.Insert(infertNum, ci);
        }

        combine = combineList.ToArray();

        // Vertices are baked with each child's localToWorldMatrix, which is why this object's
        // position is reset to zero at the end.
        var mf = gameObject.AddComponent<MeshFilter>();
        mf.mesh = new Mesh();

        //combine에서 만들어질 오브젝트의 매쉬들을 재가공한다.
        gameObject.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);

        transform.gameObject.SetActive(true);
        //변합된 매쉬만큼의 Material을 입힌다.
        MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
        mr.sharedMaterials = materils.ToArray();
        mr.sortingOrder = -7800;
        gameObject.isStatic = true;

        //오브젝트의 위치
        //단, 내가 만든 오브젝트들의 위치를 셋팅해 주어야만 내가 원하는 위치에 배치해주게 된다.
        transform.position = Vector3.zero;
        gameObject.isStatic = true;
    }
}
