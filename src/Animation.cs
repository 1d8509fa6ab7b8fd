/*
 * Drives one value from 0 towards a distance over a duration. LoopPass sets the repeat and
 * direction behaviour, and Interpolation with a deviation count sets the easing. A caller calls
 * Start, then Update with each frame's elapsed time, and reads GetTransform; Stop halts it without
 * the callback.
 */
using System;
using UnityEngine;

public class Animation
{
    private int _deviation;
    private float _duration;
    private float _currentDuration;
    private float _distance;
    private float _currentDistance;
    private float _animationMultiplier;
    private bool _reverse;
    private bool _repeat;
    private bool _repeatOnce;
    private bool _back_and_forth;
    private Interpolation _interpolation;
    private bool _stopped = true;

    public Action invokeWhenFinished;

    /// <summary>
    /// An unknown LoopPass returns before any field changes, so the animation keeps its previous
    /// state. Every accepted call restarts from zero and marks it running.
    /// </summary>
    public void Start(float duration, float distance, int deviation, LoopPass pass, Interpolation interpolation)
    {
        switch (pass)
        {
            case LoopPass.Once:
                _reverse = false;
                _repeat = false;
                _repeatOnce = false;
                _back_and_forth = false;
                break;

            case LoopPass.OnceBackAndForth:
                _reverse = false;
                _repeat = false;
                _repeatOnce = true;
                _back_and_forth = false;
                break;

            case LoopPass.OnceReverse:
                _reverse = true;
                _repeat = false;
                _repeatOnce = false;
                _back_and_forth = false;
                break;

            case LoopPass.Repeat:
                _reverse = false;
                _repeat = true;
                _repeatOnce = false;
                _back_and_forth = false;
                break;

            case LoopPass.RepeatReverse:
                _reverse = true;
                _repeat = true;
                _repeatOnce = false;
                _back_and_forth = false;
                break;

            case LoopPass.RepeatBackAndForth:
                _reverse = false;
                _repeat = true;
                _repeatOnce = false;
                _back_and_forth = true;
                break;

            case LoopPass.RepeatBackAndForthReverse:
                _reverse = true;
                _repeat = true;
                _repeatOnce = false;
                _back_and_forth = true;
                break;

            default:
                return;
        }
        _duration = duration;
        _distance = distance;
        _currentDuration = 0.0f;
        _currentDistance = 0.0f;
        _interpolation = interpolation;
        _deviation = deviation;
        _stopped = false;
    }

    public void Update(float deltatime)
    {
        if (_stopped)
            return;

        // The end is checked before time advances, so it is noticed on the call after the duration
        // passes. With duration 1 and steps of 0.4, the calls reach 0.4, 0.8 and 1.2 (capped at
        // 1), and the fourth call ends the run.
        if (_currentDuration >= _duration)
        {
            if (_repeatOnce)
            {
                _currentDuration = 0.0f;
                _currentDistance = 0.0f;
                _repeatOnce = false;
                _reverse = true;
            }

            if (_repeat)
            {
                _currentDuration = 0.0f;
                _currentDistance = 0.0f;

                // Flipping the direction on each cycle makes RepeatBackAndForth alternate between
                // 0→distance and distance→0.
                if (_back_and_forth)
                    _reverse = !_reverse;
            }
            else
            {
                _stopped = true;

                // Fires only when a non-repeating run ends, never on repeating runs or on Stop.
                if (invokeWhenFinished != null)
                    this.invokeWhenFinished();

                return;
            }
        }

        _currentDuration += deltatime;
        // Capped at 1, so the last frame ends on distance whatever the interpolation.
        float interpolator = Mathf.Min(_currentDuration / _duration, 1.0f);

        switch (_interpolation)
        {
            case Interpolation.Linear:
                break;

            // _deviation is how many times the curve is applied, and 0 leaves the value linear.
            // One smoothstep pass maps 0.25 to 0.25·0.625 = 0.15625.
            case Interpolation.Smoothstep:
                for (int i = 0; i < _deviation; i++)
                    interpolator *= interpolator * (3 - 2 * interpolator);
                break;

            case Interpolation.Squared:
                // Deviation 2 maps 0.5 to 0.25 and then to 0.0625.
                for (int i = 0; i < _deviation; i++)
                    interpolator *= interpolator;
                break;

            case Interpolation.InverseSquared:
                // Eases out: one pass maps 0.5 to 0.75.
                for (int i = 0; i < _deviation; i++)
                    interpolator = 1.0f - (1.0f - interpolator) * (1.0f - interpolator);
                break;

            default:
                break;
        }
        _currentDistance = _distance * interpolator;

        // Compared by magnitude, so negative distances are clamped as well.
        if (Mathf.Abs(this._currentDistance) > Mathf.Abs(this._distance))
            this._currentDistance = this._distance;
    }

    public void Stop()
    {
        _stopped = true;
    }

    public float GetTransform()
    {
        // Reverse mirrors the value, so it runs from _distance down to 0.
        if (_reverse)
            return _distance - _currentDistance;
        return _currentDistance;
    }

    public bool IsActive()
    {
        return !_stopped;
    }
}
