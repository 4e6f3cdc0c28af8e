/*
 * While IsPopping is set, pulses the scale along a sine wave; otherwise it holds the scale at one.
 */
using UnityEngine;

public class PoppingElement : MonoBehaviour
{
    [SerializeField]
    private float _speed = 1f;
    [SerializeField]
    private float _scaleAmount = 1.5f;

    public bool IsPopping;
    private float _time;

    // Update is called once per frame
    void Update()
    {
        if (IsPopping)
        {
            _time += Time.deltaTime;
            // With _scaleAmount 1.5 the factor swings between 0.25 and 1.75. _time is not reset,
            // so popping resumes mid-cycle.
            transform.localScale = (1 + Mathf.Sin(_time * _speed) / 2 * _scaleAmount) * Vector3.one;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }
}
