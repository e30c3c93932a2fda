/*
 * On start, logs a message and launches a coroutine that logs again and then waits two seconds
 * before its last step.
 */
using UnityEngine;
using System.Collections;

public class FadeTester : MonoBehaviour
{
    public MeshRenderer cube;
    public Material fadeMaterial;

    private void Start()
    {
        Debug.Log("Start");
        StartCoroutine(DoFade());
    }

    IEnumerator DoFade()
    {
        Debug.Log("DoFade");

        yield return new WaitForSeconds(2.0f);

        Color col = Color.red;
    }

}
