/*
 * On trigger entry, sends this trigger's transform to its grandparent's SetRecoverPosition
 * handler.
 */
using UnityEngine;

public class RecoverTrigger : MonoBehaviour
{        
    void OnTriggerEnter()
    {
        transform.parent.parent.SendMessage("SetRecoverPosition", transform);
    }
}
