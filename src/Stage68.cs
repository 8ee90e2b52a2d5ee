/*
 * Spawns character 199 at (-42, 0) when PlayManager raises its first-start bonus event.
 */
using UnityEngine;

public class Stage68 : MonoBehaviour 
{
		void Start ()
		{
        PlayManager.Instance.ac_cp_FirstStartBonus += FF;
		}	
    
    void FF(Character charac)
    {
        PlayManager.Instance.PopCharacter(null, 199, new Vector3(-42f, 0f, 0), true);
    }
}
