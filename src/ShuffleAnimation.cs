/*
 * Plays the animator at a random speed for 0.1 s, so the animation starts at a random point.
 */
using System.Collections;
using UnityEngine;

public class ShuffleAnimation : MonoBehaviour
{
    public Animator animator;

	void Start ()
    {
        StartCoroutine(IEShuffle());
	}

    IEnumerator IEShuffle()
    {
        // The integer overload gives 0 to 1999. At 1000, for example, the animation jumps ahead
        // about 100 s.
        animator.speed = Random.Range(0, 2000);
        yield return new WaitForSeconds(0.1f);
        animator.speed = 1;
    }
}
