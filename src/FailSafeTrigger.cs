/*
 * When the rider enters this trigger, clears GIsReversed on every listed Boost zone, stopping the
 * force those zones apply.
 */
using UnityEngine;
using ModTool.Interface;

public class FailSafeTrigger : ModBehaviour
{
    public Boost[] ReverseGravZone;

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.parent?.parent?.name == "Player_Human")
        {
            for (int i = 0; i < ReverseGravZone.Length; i++)
            {
                ReverseGravZone[i].GIsReversed = false;
            }
        }
    }
}
