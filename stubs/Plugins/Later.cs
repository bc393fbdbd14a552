// Stand-in helper for the plugins below: runs their answers on a later frame of the player loop, as the SDKs' callbacks arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    internal static class Later
    {
        static readonly List<Action> queue = new List<Action>();

        static Later()
        {
            PlayerLoop.BeforeUpdate += Run;
            PlayerLoop.OnReset += queue.Clear;
        }

        /// <summary>Queues an answer for the next frame.</summary>
        public static void Do(Action answer) => queue.Add(answer);

        static void Run()
        {
            if (queue.Count == 0) return;
            Action[] now = queue.ToArray();
            queue.Clear();
            foreach (Action answer in now)
                try { answer(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
