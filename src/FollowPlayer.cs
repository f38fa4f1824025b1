/*
 * Each frame finds the rider by name and copies its position and rotation onto this object.
 */
using UnityEngine;
using ModTool.Interface;

public class FollowPlayer : ModBehaviour
{
    public GameObject FoundPlayer;
    // Update is called once per frame
    void Update()
    {
        FoundPlayer = GameObject.Find("Player_Human");
        transform.position = FoundPlayer.transform.position;
        transform.rotation = FoundPlayer.transform.rotation;
    }
}
