/*
 * Turns a trigger volume into a speed booster, a teleporter or a reversed-gravity zone for the
 * rider, whose root object is the grandparent of the entering collider. Entry applies the boost,
 * the jump to Destination or the gravity flag, and FixedUpdate pushes against gravity while
 * GIsReversed is set. Leaving starts a 0.1-second timer that re-arms boosting and teleporting here
 * and on Destination, and clears the flag. A teleporter blocks its partner's CanTeleport before
 * the jump, so arriving in the partner's trigger does not send the rider straight back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boost : ModTool.Interface.ModBehaviour
{
    GameObject FoundPlayer;
    [Tooltip("What object is set up as the collision trigger?")]
    public GameObject BoostTrigger;
    [Tooltip("Where do you want the teleporter function to send the player?")]
    public GameObject Destination;
    [Tooltip("This is for the collision trigger that is following the player.")]
    public Collider PlayerCollision;
    Collider TriggerCollider;
    Rigidbody PlayerRigidbody;
    [Tooltip("How effective to you want the additive speed boost to be?")]
    public float BoostAmount = 1;
    [Tooltip("If enabled this will set the player to a certain speed. If set to false it will instead add speed to the current velocity.")]
    public bool InstantBoost = false;  
    [Tooltip("If set to true this GameObject will function as a speed booster.")]
    public bool Isboost = true;
    [Tooltip("If set to true this GameObject will be set as a Teleporter.")]
    public bool IsTeleporter = false;
    public bool IsReversedGravity = false;

    public int MaxSpeed = 30;
    bool HasEntered = false;

    public bool CanTeleport = true;
    bool CanBoost = true;
    public bool GIsReversed = false;


    private void OnTriggerEnter(Collider other)
    {
        // The rider is found two levels above the touching collider; any other collider is ignored.
        if (other.transform.parent?.parent?.name == "Player_Human")
        {
            
            PlayerRigidbody = other.transform.parent.parent.GetComponent<Rigidbody>();
            if (!IsReversedGravity)
            {
                PlayerRigidbody.angularVelocity = Vector3.zero;
            }
            
            FoundPlayer = other.transform.parent.parent.gameObject;
            HasEntered = true;

            if (Isboost && CanBoost)
            {
                // Boosts only below MaxSpeed, and only once per visit, because CanBoost stays
                // false until TeleportTimer runs after the rider leaves.
                if(PlayerRigidbody.velocity.magnitude < MaxSpeed)
                {
                    if (!InstantBoost)
                    {
                        // Additive: with BoostAmount 1 and forward along +z, a velocity of
                        // (0,0,10) becomes (0,0,11).
                        PlayerRigidbody.velocity += this.transform.forward * BoostAmount;
                    }
                    else
                    {
                        // Keeps the current speed scaled by BoostAmount but points it along this
                        // object's forward; speed 10 with BoostAmount 2 gives 20.
                        PlayerRigidbody.velocity = this.transform.forward * BoostAmount * PlayerRigidbody.velocity.magnitude;
                    }
                    CanBoost = false;
                }
                
                
            }

            if (IsTeleporter)
            {
                if(Destination != null)
                {
                    Destination.GetComponent<Boost>().CanTeleport = false;
                    if (CanTeleport == true)
                    {
                        // Speed is kept and only its direction changes, to the exit's forward.
                        PlayerRigidbody.velocity = Destination.transform.forward * PlayerRigidbody.velocity.magnitude;
                        // The rider arrives one unit out of the exit, along the exit's forward.
                        other.transform.parent.parent.transform.position = Destination.transform.position + Destination.transform.forward;
                        other.transform.parent.parent.transform.rotation = Destination.transform.rotation;
                    }
                    
                    
                }
            }

            if (IsReversedGravity)
            {
                GIsReversed = true;
            }
            
        }
    }

    private void OnTriggerStay(Collider other)
    {

    }

    private void OnTriggerExit(Collider other)
    {
        if(other.transform.parent?.parent?.name == "Player_Human")
        {
            PlayerRigidbody.angularVelocity = PlayerRigidbody.angularVelocity;
            StartCoroutine(TeleportTimer());
        }
        
    }


    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        TriggerCollider = GetComponent<Collider>();


        // FailSafeTrigger can clear this flag from outside, stopping the push before the rider
        // leaves.
        if(GIsReversed)
        {

            // A force of three times the rider's weight, directed against Physics.gravity.
            PlayerRigidbody.AddForce(Physics.gravity * PlayerRigidbody.mass * -3);

        }
    }

    /// <summary>
    /// Started on every exit, so quick in-and-out passes can leave several timers running at once.
    /// </summary>
    IEnumerator TeleportTimer()
    {
        // Until the delay elapses, re-entering the trigger gives no second boost.
        yield return new WaitForSeconds(0.1f);
        CanBoost = true;
        GIsReversed = false;
        if (Destination != null)
        {
            Destination.GetComponent<Boost>().CanTeleport = true;
        }
        CanTeleport = true;
    }
   
}
