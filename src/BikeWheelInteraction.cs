/*
 * Each physics step casts a one-unit ray down the rider's local down axis from the front wheel;
 * when it hits a rigidbody on the RMask layers, the rider's velocity is eased toward that body's
 * velocity.
 */
using UnityEngine;
using ModTool.Interface;

public class BikeWheelInteraction : ModBehaviour
{
    GameObject PlayerBike;
    Rigidbody BikeRigidbody;
    public LayerMask RMask;

    void Start()
    {

    }

    void FixedUpdate()
    {
        if (PlayerBike == null)
        {
            PlayerBike = GameObject.Find("Player_Human");
        }

        if (BikeRigidbody == null)
        {
            BikeRigidbody = PlayerBike.GetComponent<Rigidbody>();
        }

        GameObject FWheel = PlayerBike.transform.Find("wheel_front").gameObject;
        GameObject RWheel = PlayerBike.transform.Find("wheel_back").gameObject;

        RaycastHit hit;
        RaycastHit hitOther;

        if (Physics.Raycast(FWheel.transform.position, PlayerBike.transform.up * -1, out hit, 1f, RMask.value))
        {
            if (hit.rigidbody != null)
            {
                // The change per step is capped at Time.deltaTime * 20: with a 0.02 s fixed step,
                // a velocity of (5,0,0) heading for (6,0,0) becomes (5.4,0,0).
                BikeRigidbody.velocity = Vector3.MoveTowards(BikeRigidbody.velocity, hit.rigidbody.velocity, Time.deltaTime * 20);
            }
        }
        else
        {
            if (Physics.Raycast(RWheel.transform.position, PlayerBike.transform.up * -1, out hitOther, 1f, RMask.value))
            {
                BikeRigidbody.velocity = BikeRigidbody.velocity;
            }
        }
    }
}
