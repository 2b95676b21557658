/*
 * During play, spins the wheel about its own right axis each frame by the character's forward
 * speed, taken as degrees.
 */
using UnityEngine;

public class WheelGameplay : MonoBehaviour
{
    public Rigidbody characterRigidbody;

    private void Update()
    {
        if (GameplayData.Playing)
        {
            transform.RotateAround(transform.position, transform.right, characterRigidbody.velocity.z);
        }
    }
}
