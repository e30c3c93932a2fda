/*
 * Test driver for a spawn pod. Start queues the opening animation and fills the eye-damage and
 * pod-type texture arrays, and two IMGUI buttons step through them. Damage advances the eye
 * texture while the unit is live; the fourth hit wraps back to the undamaged texture and queues
 * the death sequence. Change Type cycles the pod texture. The state returns to live as soon as
 * either animation sequence is queued.
 */
using UnityEngine;

public class PodTester : MonoBehaviour 
{
    public Texture noDamage;
    public Texture damage01;
    public Texture damage02;
    public Texture damage03;

    public Texture pod_brain;
    public Texture pod_speed;
    public Texture pod_tank;

    public SkinnedMeshRenderer podRenderer;
    public SkinnedMeshRenderer eyeRenderer;

    private Texture[] podTextures;
    private Texture[] eyeTextures;

    private int podTex = 0;
    private int eyeTex = 0;

    enum StateOfTheUnit
    {
        emerging,
        live,
        dead,
        recharging,
        readytospawn
    }

    private StateOfTheUnit unitState;

    void Start()
    {
        DoOpeningAnimation();

        podTextures = new Texture[3];
        podTex = 0;
        podTextures[0] = pod_brain;
        podTextures[1] = pod_speed;
        podTextures[2] = pod_tank;

        eyeTextures = new Texture[4];
        eyeTex = 0;
        eyeTextures[0] = noDamage;
        eyeTextures[1] = damage01;
        eyeTextures[2] = damage02;
        eyeTextures[3] = damage03;
    }

	void Update () 
    {	
	}

    void OnGUI()
    {

        // The button is evaluated first, so it is drawn on every call; the live check only runs
        // after a click.
        if (GUILayout.Button("Damage") && unitState == StateOfTheUnit.live)
        {
            Debug.Log("Damage given");
            eyeTex++;
            // Starting from 0, three clicks show damage01, damage02 and damage03. The fourth click
            // reaches 4, which is past the last index, so it wraps to 0 and the death sequence
            // begins.
            if (eyeTex == 4)        // killed
            {
                eyeTex = 0;
                unitState = StateOfTheUnit.dead;
                DoDeathAnimation();
            }
            eyeRenderer.material.mainTexture = eyeTextures[eyeTex];
        }

        if (GUILayout.Button("Change Type"))
        {
            Debug.Log("Changed type");
            podTex++;
            // Wraps after the third type, keeping the index between 0 and 2.
            if (podTex == 3)
            {
                podTex = 0;
            }
            
            podRenderer.material.mainTexture = podTextures[podTex];
        }
    }

    void DoOpeningAnimation()
    {
        // Play starts "emerge" at once, and each PlayQueued clip runs after the one before it, in
        // order.
        animation.Play("emerge");
        animation.PlayQueued("bend_over");
        animation.PlayQueued("open_01");
        unitState = StateOfTheUnit.live;
    }

    void DoDeathAnimation()
    {
        animation.Play("close");
        animation.PlayQueued("recharge");
        animation.PlayQueued("bend_over");
        animation.PlayQueued("open_01");
        // Setting live right away lets Damage take effect again while the death clips are still
        // playing.
        unitState = StateOfTheUnit.live;
    }
}
