/*
 * Lifts the player on an animated platform. Each frame, a 1-unit ray is cast upward from TopLifter
 * against the player layer. A hit takes control away, parents the player to TopLifter, plays
 * LiftUp and hands control back 0.6 seconds later. The flags run in sequence: checkForPlayer
 * blocks a second lift, canLiftDown marks a finished lift, and once the ray stops hitting,
 * LiftDown plays and the cycle resets.
 */
using System.Collections;
using UnityEngine;

public class Lifter : MonoBehaviour
{
    public AudioClip lifterUpSFX;
    public AudioClip lifterDownSFX;

    private Animation myAnimation;
    private Transform topLifter;
    private AudioSource myAudio;

    private bool isInCoroutine;
    private bool canLiftDown;
    private bool checkForPlayer = true;

    void Start()
    {
        this.myAudio = audio;
        this.myAnimation = animation;
        this.topLifter = transform.FindChild("TopLifter");
    }

    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(topLifter.position, Vector3.up, out hit, 1f, GameMaster.instance.playerLayerMask))
        {
            Transform other = hit.transform;
            PlayerController playerController = other.GetComponent<PlayerController>();
            // Control stays off while the player stands here until a lift finishes; after that,
            // canLiftDown lets the player move off.
            if (!canLiftDown) playerController.canControl = false;
            if (!playerController.isFlipping && !isInCoroutine && checkForPlayer)
            {
                StartCoroutine(LiftUp(other));
            }
        }
        else if (canLiftDown)
        {
            // The down sound is skipped during a restart, but the animation still plays.
            if (!GUIMaster.isRestartPressed) myAudio.PlayOneShot(lifterDownSFX);
            myAnimation.Play("LiftDown");
            checkForPlayer = true;
            canLiftDown = false;   
        }
    }

    IEnumerator LiftUp(Transform other)        
    {
        myAudio.PlayOneShot(lifterUpSFX);
        PlayerController playerController = other.GetComponent<PlayerController>();
        checkForPlayer = false;
		isInCoroutine = true;
        // Parenting makes the player ride the animated TopLifter until it is released.
        other.parent = topLifter;
        myAnimation.Play("LiftUp");

        yield return new WaitForSeconds(0.6f);
        playerController.canControl = true;
        other.parent = null;
        isInCoroutine = false;
        canLiftDown = true;
    }
}
