/*
 * Places the player's car at the track start and respawns it on demand. PlayerDataManager.Awake
 * sets the static Player before Start runs. RecoverTrigger objects update RecoverPosition through
 * SendMessage, and holding Fire1 moves the car there.
 */
using UnityEngine;

public class TrackHandler : MonoBehaviour {

    public GameObject StartPosition;

    public static GameObject Player;
    public Transform RecoverPosition;

    public static void SetPlayer(GameObject player)
    {
        Player = player;
    }

    void Start()
    {
        Player.transform.position = StartPosition.transform.position;
        Player.transform.rotation = StartPosition.transform.rotation;
    }

    public void Recover()
    {
        // Before any recover trigger has been entered, recovery falls back to the start position.
        if (RecoverPosition == null)
        {
            RecoverPosition = StartPosition.transform;
        }

        // Both velocities are zeroed so the car does not carry its motion into the new position.
        Player.rigidbody.velocity = Vector3.zero;
        Player.rigidbody.angularVelocity = Vector3.zero;
        Player.transform.position = RecoverPosition.transform.position;
        Player.transform.rotation = RecoverPosition.transform.rotation;
    }

    void Update()
    {
        if (Input.GetButton("Fire1"))
        {
            Recover();
        }
    }

    public void SetRecoverPosition(Transform trans)
    {
        RecoverPosition = trans;
    }
}
