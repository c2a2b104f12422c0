/*
 * Spawns one copy of a prefab at this object's position and nests it under this object.
 */
using UnityEngine;

public class spawn_Prefabs_01 : MonoBehaviour {

	public Transform prefab;
	
	void Start () 
	{
		
			//spawn Clone
			Transform clone = Instantiate(prefab, transform.position, Quaternion.identity);
			
			//Adjust Clone Positions
			clone.parent = transform;
        
			
	}
}
