using UnityEngine;

public class spawn_Prefabs_01 : MonoBehaviour {

	public Transform prefab;
	
	void Start () 
	{
		
			//spawn Clone
			Transform clone;
			clone = Instantiate(prefab, transform.position, Quaternion.identity) as Transform;
			
			//Adjust Clone Positions
			clone.transform.parent = transform;
        
			
	}
}
