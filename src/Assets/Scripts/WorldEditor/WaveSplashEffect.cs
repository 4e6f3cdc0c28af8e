/*
 * Drives a splash particle system from the parent Boat's forward speed, checked every 0.1 s in a
 * coroutine started only when a Boat is found. Emission stops while this transform is above height
 * 0.2 or speed is below _minSplashSpeed; otherwise it plays with size scaled by speed. Start also
 * adds an object named "Water splash collider", if present, as a collision plane.
 */
using System.Collections;
using UnityEngine;

public class WaveSplashEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particles;
    [SerializeField]
    private float _minSplashSpeed = 1.4f;

    private Boat _boat;

    private void Start()
    {
        _boat = GetComponentInParent<Boat>();
        if (_boat != null)
        {
            StartCoroutine(ControlWaveStrength());
        }

        GameObject splashCollider = GameObject.Find("Water splash collider");
        if (splashCollider != null)
        {
            _particles.collision.AddPlane(splashCollider.transform);
        }
    }

    private IEnumerator ControlWaveStrength()
    {
        // Size envelope over particle life: 0.1 at birth, peak 1 at 30% of lifetime, 0 at death.
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0.1f);
        curve.AddKey(0.3f, 1f);
        curve.AddKey(1f, 0f);
        ParticleSystem.MainModule main = _particles.main;
        ParticleSystem.ForceOverLifetimeModule force = _particles.forceOverLifetime;
        ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = _particles.sizeOverLifetime;
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        while (true)
        {
            float speed = _boat.LocalVelocity.z;
            if (transform.position.y > 0.2f || speed < _minSplashSpeed)
            {
                if (_particles.isPlaying)
                {
                    // StopEmitting lets particles already alive finish instead of clearing them.
                    _particles.Stop(false, ParticleSystemStopBehavior.StopEmitting);
                }
            }
            else
            {
                if (!_particles.isPlaying)
                {
                    _particles.Play(false);
                }

                main.startSpeed = 0;
                main.startLifetime = 2;
                // Size multiplier is speed/3 capped at 1: speed 1.5 gives 0.5, speed 3 or more
                // gives 1.
                sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(Mathf.Min(1f, speed / 3), curve);
            }

            yield return delay;
        }
    }


}
