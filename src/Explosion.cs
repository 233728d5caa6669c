/*
 * When spawned, this deals distance-scaled damage to every collider within the radius and pushes
 * any rigidbodies among them outward. If a particle emitter is present, it emits for half a
 * second. The object is then destroyed after the timeout. Start runs as a coroutine so it can
 * wait.
 */
using System;
using UnityEngine;
using System.Collections;
[Serializable]
public class Explosion : MonoBehaviour
{
    public float explosionRadius;
    public float explosionPower;
    public float explosionDamage;
    public float explosionTimeout;
    public Explosion()
    {
        explosionRadius = 5f;
        explosionPower = 10f;
        explosionDamage = 100f;
        explosionTimeout = 2f;
    }
    
    public virtual IEnumerator Start () 
    {
        Vector3 explosionPosition = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPosition, explosionRadius);
        int i = 0;
        while(i < colliders.Length)
        {
            Vector3 closestPoint = colliders[i].ClosestPointOnBounds(explosionPosition);
            float distance = Vector3.Distance(closestPoint, explosionPosition);
            // Damage falls off linearly to zero at the radius: radius 5, distance 2 gives 1 - 0.4
            // = 0.6, so 60 damage.
            float hitPoints = 1f - Mathf.Clamp01(distance / explosionRadius);
            hitPoints *= explosionDamage;
            // Colliders without an ApplyDamage receiver are skipped without error.
            colliders[i].SendMessage("ApplyDamage", hitPoints, SendMessageOptions.DontRequireReceiver);
            i++;
        }
        colliders = Physics.OverlapSphere (explosionPosition, explosionRadius);
        int r = 0;
        while (r < colliders.Length) 
        {
            if (colliders[r].rigidbody)
                colliders[r].rigidbody.AddExplosionForce(explosionPower, explosionPosition, explosionRadius, 3.0f);
            r++;
        }
        if (particleEmitter) 
        {
            particleEmitter.emit = true;
            yield return new WaitForSeconds (0.5f);
            particleEmitter.emit = false;
        }
        // With an emitter, this runs after the half-second wait, so removal comes 2.5 seconds
        // after spawning.
        Destroy (gameObject,explosionTimeout);
    }
}
