/*
 * Serializable interpolator that maps start, end and a value to a float through a delegate chosen
 * by Type. Init must run first: until then, Interpolate returns 0 for every input.
 */
using System;
using UnityEngine;

[Serializable]
public class Interpolation
{
    public InterpolationType        Type;

    private LerpAction              m_HandleLerp = ( float start, float end, float value ) => {
                                             return 0f;
                                         };


    public float Interpolate( float start, float end, float value )
    {
        return m_HandleLerp( start, end, value );
    }


    public void Init()
    {
        // Only Linear is handled, and any other Type keeps the zero-returning default. For
        // example, start 2, end 10 and value 0.25 give 4; Mathf.Lerp clamps the value, so 1.5
        // gives 10.
        switch( Type ) {
            case InterpolationType.Linear:
                m_HandleLerp = new LerpAction( OnLinear );
                break;
        }
    }


    private float OnInit( float start, float end, float value )
    {
        switch( Type ) {
            case InterpolationType.Linear:
                m_HandleLerp = new LerpAction( OnLinear );
                return m_HandleLerp( start, end, value );
        }

        return 0f;
    }


    private float OnLinear( float start, float end, float value )
    {
        return Mathf.Lerp( start, end, value );
    }
}
