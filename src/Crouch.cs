/*
 * Each frame this script picks the player's top forward speed from its crouch and slow-walk state
 * and writes it into CharacterMotor. It toggles crouching on the Crouch button and eases the
 * camera's local height toward the crouching or standing height. Start must run first, because it
 * caches the motor, the camera and both heights. crouch and stopCrouching resize the
 * CharacterController by crouchDrop in opposite directions, so each must be undone by the other.
 */
using System;
using UnityEngine;
[Serializable]
public class Crouch : MonoBehaviour
{
    private float walkSpeed;
    private float slowWalkSpeed;
    private float crouchSpeed;
    private float speed;
    private float crouchDrop;
    private float crouchingHeight;
    private float standingHeight;
    private bool crouching;
    private bool walkslow;
    private CharacterMotor characterMotor;
    private GameObject mainCamera;

    public Crouch()
    {
        walkSpeed = 8;
        slowWalkSpeed = 5;
        crouchSpeed = 3;
    }

    public virtual void Start()
    {
        characterMotor = (CharacterMotor)GetComponent(typeof(CharacterMotor));
        mainCamera = GameObject.FindWithTag("MainCamera");
        standingHeight = mainCamera.transform.localPosition.y;
        // The camera drops to half its standing height, and crouchDrop is the size of that drop:
        // 1.6 standing gives 0.8 crouching and a 0.8 drop. The collider shrinks by the same
        // amount.
        crouchingHeight = standingHeight / 2;
        crouchDrop = standingHeight - crouchingHeight;
    }

    public virtual void Update()
    {
        // Speed is chosen before this frame's input is read, so a new crouch or shift state
        // changes speed one frame later.
        if (crouching)
        {
            speed = crouchSpeed;
        }
        else if (walkslow)
        {
            speed = slowWalkSpeed;
        }
        else
        {
            speed = walkSpeed;
        }
        if (Input.GetKey("left shift") || Input.GetKey("right shift"))
        {
            // Shift does not start slow walking while crouched, but an existing slow walk survives
            // a crouch; crouching still wins the speed choice above.
            if (!crouching)
            {
                walkslow = true;
            }
        }
        else
        {
            walkslow = false;
        }
        if (Input.GetButtonDown("Crouch"))
        {
            if (crouching)
            {
                stopCrouching();
                // Returning skips this frame's camera step and speed write; the camera starts
                // rising on the next frame.
                return;
            }
            if (!crouching)
            {
                crouch();
            }
        }
        // The camera moves crouchDrop*8 per second, so a full drop takes about 1/8 second. With a
        // drop of 0.8 and a deltaTime of 0.02, each step is 0.128, and the last step is clamped to
        // the target instead of overshooting.
        if (crouching)
        {
            if (mainCamera.transform.localPosition.y <= crouchingHeight) {}
            else if (mainCamera.transform.localPosition.y - crouchDrop * Time.deltaTime * 8 >= crouchingHeight)
            {
                mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, (mainCamera.transform.localPosition.y - crouchDrop * Time.deltaTime * 8), mainCamera.transform.localPosition.z);
            }
            else
            {
                mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, crouchingHeight, mainCamera.transform.localPosition.z);
            }
        }
        else if (mainCamera.transform.localPosition.y >= standingHeight) {}
        else if (mainCamera.transform.localPosition.y + crouchDrop * Time.deltaTime * 8 <= standingHeight)
        {
            mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, mainCamera.transform.localPosition.y + crouchDrop * Time.deltaTime * 8, mainCamera.transform.localPosition.z);
        }
        else
        {
            mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, standingHeight, mainCamera.transform.localPosition.z);
        }
        characterMotor.movement.maxForwardSpeed = speed;
    }

    /// <summary>
    /// Moving the center down by half the height loss keeps the collider's bottom in place: a 0.8
    /// drop lowers the center by 0.4 and half-height by 0.4.
    /// </summary>
    public virtual void crouch()
    {
        ((CharacterController)GetComponent(typeof(CharacterController))).height -= crouchDrop;
        ((CharacterController)GetComponent(typeof(CharacterController))).center -= new Vector3(0, crouchDrop / 2, 0);
        crouching = true;
    }

    public virtual void stopCrouching()
    {
        // This exactly reverses crouch, restoring height and center by the same amounts.
        crouching = false;
        ((CharacterController)GetComponent(typeof(CharacterController))).height += crouchDrop;
        ((CharacterController)GetComponent(typeof(CharacterController))).center += new Vector3(0, crouchDrop / 2, 0);
    }
}
