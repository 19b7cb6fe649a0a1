/*
 * Plays collision particle effects for a vehicle by taking effects in turn from a fixed pool. Each
 * VehicleCollision event is first checked against a short log of recent impacts, so hits close in
 * time and place are skipped. Valid hits are played one frame later, and only hits that are played
 * are added to the log.
 */
using ParkingGame.Gameplay;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VehicleEffectsManager : MonoBehaviour
{
    class CollisionLog
    {
        public float time;
        public Vector3 position;
    }

    public ParticleSystem[] collisionEffect;
    /// <summary>
    /// Index of the next pooled effect to use, advanced round-robin.
    /// </summary>
    private int currentFree;

    public Vehicle vehicle;

    /// <summary>
    /// A hit is treated as a repeat if it lands within 0.4 units and 0.2 seconds of a logged one.
    /// </summary>
    private float minDistance = .4f;
    private float minTime = .2f;
    private List<CollisionLog> collisions = new List<CollisionLog>();

    void Awake()
    {
        if (vehicle != null)
        {
            vehicle.VehicleCollision += HandleVehicleCollision;
        }
    }

    void OnDestroy()
    {
        if (vehicle != null)
        {
            vehicle.VehicleCollision -= HandleVehicleCollision;
        }
    }

    private void HandleVehicleCollision(Collision obj)
    {
        if (IsCollisionValid(obj))
        {
            // The check runs now, but playback waits a frame, so two hits in the same frame both
            // pass before either is logged.
            StartCoroutine(WaitAndPlay(obj));
        }
    }

    public void StopAllEffects()
    {
        if (collisionEffect.Length > 0)
        {
            for (int i = 0; i < collisionEffect.Length; i++)
            {
                collisionEffect[i].Stop();
            }
        }
    }

    IEnumerator WaitAndPlay(Collision obj)
    {
        yield return null;
        PlayCollision(obj);
    }

    void PlayCollision(Collision obj)
    {
        if (collisionEffect.Length > 0)
        {
            ParticleSystem particle = collisionEffect[currentFree];
            // With 3 effects the index runs 0, 1, 2, 0, so the oldest effect is reused even if it
            // is still playing.
            currentFree = (currentFree + 1) % collisionEffect.Length;

            // The effect is placed one unit above the first contact point, while the log keeps the
            // contact point itself.
            particle.transform.position = obj.contacts[0].point + Vector3.up;
            particle.Play();

            collisions.Add(new CollisionLog() { time = Time.time, position = obj.contacts[0].point });
        }
    }

    bool IsCollisionValid(Collision collision)
    {
        // The loop goes backward so RemoveAt does not skip entries; log entries older than minTime
        // are removed as it goes.
        for (int i = collisions.Count - 1; i >= 0; i--)
        {
            if (Time.time - collisions[i].time < minTime)
            {
                if (Vector3.Distance(collisions[i].position, collision.contacts[0].point) < minDistance)
                {
                    return false;
                }
            }
            else
            {
                collisions.RemoveAt(i);
            }
        }

        return true;
    }
}
