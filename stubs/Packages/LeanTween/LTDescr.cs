// Stand-in for LeanTween's LTDescr: one tween or delayed call, its timing, easing, loops and callbacks.
using System;

public class LTDescr
{
    private readonly UnityEngine.Object _target;
    private readonly bool _hasTarget;
    private readonly float _time;
    private readonly Func<Action<float>> _begin;
    private Action<float> _apply;
    private Action _onComplete;
    private Func<float, float> _ease = Easing.Linear;
    private float _delay;
    private float _passed;
    private bool _started;
    private bool _paused;
    private bool _isCallback;
    private bool _pingPong;
    private bool _backward;
    private int _passesLeft = 1;
    private bool _onCompleteOnRepeat;

    internal bool Removed;

    internal LTDescr(int id, UnityEngine.Object target, float time, Func<Action<float>> begin)
    {
        this.id = id;
        _target = target;
        _hasTarget = !ReferenceEquals(target, null);
        _time = time;
        _begin = begin;
    }

    public int id { get; }

    /// <summary>Sets the callback run when the tween ends, replacing any callback set before.</summary>
    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        _delay = delay;
        return this;
    }

    public LTDescr setEaseOutQuart()
    {
        _ease = Easing.OutQuart;
        return this;
    }

    public LTDescr setEaseOutCubic()
    {
        _ease = Easing.OutCubic;
        return this;
    }

    public LTDescr setEaseInExpo()
    {
        _ease = Easing.InExpo;
        return this;
    }

    public LTDescr setEaseOutExpo()
    {
        _ease = Easing.OutExpo;
        return this;
    }

    public LTDescr setEaseInBounce()
    {
        _ease = Easing.InBounce;
        return this;
    }

    public LTDescr setEasePunch()
    {
        _ease = Easing.Punch;
        return this;
    }

    /// <summary>Goes there and back the given number of times; zero or less goes on for ever.</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        _pingPong = true;
        _passesLeft = loops <= 0 ? -1 : loops * 2;
        return this;
    }

    /// <summary>Plays the tween the given number of times from its start; less than zero goes on for ever.
    /// A value tween with a callback then also calls its completion callback at every repeat.</summary>
    public LTDescr setRepeat(int repeat)
    {
        _passesLeft = repeat < 0 ? -1 : Math.Max(repeat, 1);
        if (_isCallback)
        {
            _onCompleteOnRepeat = true;
        }
        return this;
    }

    public LTDescr setOnCompleteOnRepeat(bool isOn)
    {
        _onCompleteOnRepeat = isOn;
        return this;
    }

    public LTDescr pause()
    {
        _paused = true;
        return this;
    }

    public LTDescr resume()
    {
        _paused = false;
        return this;
    }

    internal LTDescr MarkCallback()
    {
        _isCallback = true;
        return this;
    }

    internal void Advance(float deltaTime)
    {
        if (_paused)
        {
            return;
        }
        if (_hasTarget && _target == null)
        {
            Removed = true;
            return;
        }
        if (_delay > 0f)
        {
            _delay -= deltaTime;
            if (_delay > 0f)
            {
                return;
            }
            deltaTime = -_delay;
            _delay = 0f;
        }
        if (!_started)
        {
            _started = true;
            _apply = _begin();
        }

        _passed += deltaTime;
        bool passEnded = _passed >= _time;
        float ratio = passEnded ? 1f : _passed / _time;
        _apply?.Invoke(_ease(_backward ? 1f - ratio : ratio));
        if (!passEnded)
        {
            return;
        }

        if (_passesLeft > 0)
        {
            _passesLeft--;
        }
        if (_passesLeft == 0)
        {
            Removed = true;
            _onComplete?.Invoke();
            return;
        }

        _passed = _time > 0f ? _passed - _time : 0f;
        if (_pingPong)
        {
            _backward = !_backward;
        }
        if (_onCompleteOnRepeat)
        {
            _onComplete?.Invoke();
        }
    }

    /// <summary>Robert Penner's easing equations, mapping the time ratio 0..1 to the value ratio.</summary>
    private static class Easing
    {
        public static float Linear(float t) => t;

        public static float OutCubic(float t) => 1f - (1f - t) * (1f - t) * (1f - t);

        public static float OutQuart(float t) => 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);

        public static float InExpo(float t) => t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));

        public static float OutExpo(float t) => t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);

        public static float InBounce(float t) => 1f - OutBounce(1f - t);

        public static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        /// <summary>Out towards the target and back, swinging past the start ever less, ending where it began.</summary>
        public static float Punch(float t) => (1f - t) * (1f - t) * MathF.Sin(t * 4.5f * MathF.PI);
    }
}
