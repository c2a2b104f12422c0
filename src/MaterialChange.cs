/*
 * Makes an object flash by swapping the material on its renderers. Start collects every child
 * MeshRenderer except those tagged "Coin". BlinkTexture(true) starts a self-restarting coroutine.
 * BlinkTexture(false) stops it and restores matCurrent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialChange : MonoBehaviour
{
    public MeshRenderer[] meshs;
    public Material matCurrent, matInvisible;

    int currentBlink;

    private void Start()
    {
        MeshRenderer[] allM = GetComponentsInChildren<MeshRenderer>();
        List<MeshRenderer> allList = new List<MeshRenderer>();

        for (int i = 0; i < allM.Length; i++)
        {
            // Coin renderers are skipped, so collected coins keep their own material while the
            // object blinks.
            if (!allM[i].CompareTag("Coin"))
                allList.Add(allM[i]);
        }

        meshs = allList.ToArray();
    }

    public void BlinkTexture(bool blink)
    {
        currentBlink = 0;

        if (blink)
        {
            StartCoroutine(IEBlinkTexture());
        }
        else
        {
            // This stops every coroutine on this component, not only the blink loop.
            StopAllCoroutines();
            for (int i = 0; i < meshs.Length; i++)
                meshs[i].material = matCurrent;
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Each cycle is 0.1 s invisible, then 0.1 s normal, which gives five blinks per second until
    /// it is stopped.
    /// </summary>
    IEnumerator IEBlinkTexture()
    {
        for (int i = 0; i < meshs.Length; i++)
            meshs[i].material = matInvisible;

        yield return new WaitForSeconds(0.1f);

        for (int j = 0; j < meshs.Length; j++)
            meshs[j].material = matCurrent;

        yield return new WaitForSeconds(0.1f);
        StartCoroutine(IEBlinkTexture());
    }
}
