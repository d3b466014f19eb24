// Stand-in for Unity, written for this project: Timeline's PlayableDirector and Cinemachine's virtual camera and
// dolly cart, as plain components that the engine ticks once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Playables
{
    // Plays from 0 each time its object is switched on, firing the timeline's signals as their times pass.
    public class PlayableDirector : Behaviour
    {
        public double time;
        public readonly List<(double time, Action signal)> signals = new List<(double time, Action signal)>();
        bool playing;
        double fired;

        internal override void Tick()
        {
            if (!isActiveAndEnabled) { playing = false; return; }
            if (!playing) { playing = true; time = 0; fired = -1; }
            foreach (var (at, signal) in signals)
                if (at > fired && at <= time)
                {
                    try { signal(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            fired = time;
            time += Time.deltaTime;
        }
    }
}

namespace Cinemachine
{
    // The live camera is the active one of highest priority.
    public class CinemachineVirtualCamera : Behaviour
    {
        public int Priority = 10;
        public Transform LookAt;
    }

    public class CinemachineDollyCart : Behaviour
    {
        public float m_Position, m_Speed;

        internal override void Tick()
        {
            if (isActiveAndEnabled) m_Position += m_Speed * Time.deltaTime;
        }
    }
}
