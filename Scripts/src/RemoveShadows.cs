/*
 * At start, turns off shadow casting and receiving on every MeshRenderer found through
 * GetComponentsInChildren on this object.
 */
using UnityEngine;

public class RemoveShadows : MonoBehaviour
{
    void NoShadows()
    {
        var mrArr = GetComponentsInChildren<MeshRenderer>();

        foreach (var mr in mrArr)
        {
            mr.castShadows = false;
            mr.receiveShadows = false;
        }
    }

         // Use this for initialization
          void Start ()
          {
              NoShadows();
          }
}
