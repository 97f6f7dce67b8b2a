/*
 * When a particle hits an object that has a Rigidbody, reverses the direction this emitter faces.
 */
using UnityEngine;


public class ParticleKiller : MonoBehaviour
{
    void Start()
    {

    }

    void OnParticleCollision(GameObject other)
    {
        Rigidbody body = other.GetComponent<Rigidbody>();
        if (body)
        {
            transform.forward = -transform.forward;
        }
    }

}
