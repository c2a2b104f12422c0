/*
 * Holds per-platform flags that the hero reads (already scored, carries a flag). About 0.01 s
 * after it starts, it shifts itself once by random side and height offsets drawn from the two
 * inclusive ranges, with x as the minimum and y as the maximum.
 */
using System;
using System.Collections;
using TalviZa.JumpyVoxel;
using UnityEngine;
using Random = UnityEngine.Random;

public class Platform : MonoBehaviour
{
    public int levelRequired;
    public bool hasScored;
    public bool hasFlag;

    public Vector3 flagPosition;

    public Vector2 heightRandomRange;
    public Vector2 sideRandomRange;
    
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(.01f);
        
          transform.position = new Vector3(transform.position.x + Random.Range(sideRandomRange.x,sideRandomRange.y), 
             transform.position.y + Random.Range(heightRandomRange.x, heightRandomRange.y), transform.position.z);
    }
}
