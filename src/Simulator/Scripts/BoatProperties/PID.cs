using UnityEngine;

/// <summary>
/// Model of a PID controller that can be used for an estimation of power level to reach desired speed, also known as cruise control. 
/// </summary>
[System.Serializable]
public class PID
{
    public float pFactor, iFactor, dFactor;
    float integral = 0;
    float lastError = 0;

    public PID(float pFactor, float iFactor, float dFactor)
    {
        this.pFactor = pFactor;
        this.iFactor = iFactor;
        this.dFactor = dFactor;
    }

    /// <summary>
    /// timeFrame must be non-zero because the derivative divides by it. The first call measures the
    /// derivative from an error of 0, and the integral is never reset or clamped.
    /// </summary>
    public float Update(float setpoint, float actual, float timeFrame)
    {
        float present = setpoint - actual;
        integral += present * timeFrame;
        float deriv = (present - lastError) / timeFrame;
        lastError = present;
        return present * pFactor + integral * iFactor + deriv * dFactor;
    }
}
