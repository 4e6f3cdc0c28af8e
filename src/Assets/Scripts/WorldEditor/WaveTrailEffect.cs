/*
 * Drives a wake-trail particle system from the parent Boat, polled every 0.1 s by a coroutine that
 * starts only when a Boat is found. When this client owns the boat's PhotonView, strength comes
 * from the local motor throttle; for other players' boats, or without a PhotonView, it comes from
 * forward local velocity. Both loops stop emission above height 0.2 or below their threshold, and
 * otherwise set start lifetime and size from strength while keeping the authored size curve.
 */
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class WaveTrailEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particles;

    private Boat _boat;

    private void Start()
    {
        _boat = GetComponentInParent<Boat>();
        if (_boat != null)
        {
            PhotonView pv = GetComponentInParent<PhotonView>();
            if (pv != null && pv.IsMine)
            {
                StartCoroutine(ControlWaveStrengthMine());
            }
            else
            {
                StartCoroutine(ControlWaveStrengthOther());
            }
        }
    }

    private IEnumerator ControlWaveStrengthMine()
    {
        ParticleSystem.MainModule main = _particles.main;
        ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = _particles.sizeOverLifetime;
        // The authored curve is read once and reused, so only the size multiplier changes each
        // tick.
        AnimationCurve curve = sizeOverLifetime.size.curve;
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        while (true)
        {
            float forwardThrottle = _boat.Motor.Throttle;

            if (transform.position.y > 0.2f || forwardThrottle <= 0.55f)
            {
                if (_particles.isPlaying)
                {
                    _particles.Stop(false, ParticleSystemStopBehavior.StopEmitting);
                }
            }
            else
            {
                if (!_particles.isPlaying)
                {
                    _particles.Play(false);
                }

                // Throttle 0.6 gives strength 0.8, lifetime 0.8 and size 0.4; lifetime caps at 1
                // from throttle 0.625 and size at 0.9 from throttle 0.725.
                float strength = (_boat.Motor.Throttle - 0.5f) * 8;

                main.startLifetime = Mathf.Min(1f, strength);
                sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(Mathf.Min(0.9f, strength / 2), curve);
            }

            yield return delay;
        }
    }

    private IEnumerator ControlWaveStrengthOther()
    {
        ParticleSystem.MainModule main = _particles.main;
        ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = _particles.sizeOverLifetime;
        AnimationCurve curve = sizeOverLifetime.size.curve;
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        while (true)
        {
            // Remote boats use velocity because their throttle is not read here.
            float forwardSpeed = _boat.LocalVelocity.z;

            if (transform.position.y > 0.2f || forwardSpeed <= 1.4f)
            {
                if (_particles.isPlaying)
                {
                    _particles.Stop(false, ParticleSystemStopBehavior.StopEmitting);
                }
            }
            else
            {
                if (!_particles.isPlaying)
                {
                    _particles.Play(false);
                }

                // Speed 8 gives strength 0.5, lifetime 0.5 and size 0.25; lifetime caps at speed
                // 16 and size at speed 28.8.
                float strength = forwardSpeed / 16;
                main.startLifetime = Mathf.Min(1f, strength);
                sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(Mathf.Min(0.9f, strength / 2), curve);
            }

            yield return delay;
        }
    }
}
