/*
 * Spins the object about its Y axis at Amount degrees per second, stepped in FixedUpdate.
 */
using UnityEngine;

public class RotatorY : MonoBehaviour
{
     public float Amount = 5f;

     void FixedUpdate()
     {
         var eulerRotation = transform.rotation.eulerAngles;
         eulerRotation.y += Amount * Time.deltaTime;
         transform.rotation = Quaternion.Euler(eulerRotation);
     }
}
