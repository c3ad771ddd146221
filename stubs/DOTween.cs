// Stand-in for DOTween (DG.Tweening), which can't be had here: the shakes that the scripts ask for, played on
// a Transform frame by frame by the stand-in engine.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        static readonly List<Tweener> playing = new List<Tweener>();
        readonly Transform target;
        readonly bool scale, fadeOut;
        readonly float duration;
        readonly Vector3 strength;
        Vector3 start;
        float elapsed;
        bool paused, autoKill = true;

        internal Tweener(Transform target, bool scale, float duration, Vector3 strength, bool fadeOut)
        {
            this.target = target;
            this.scale = scale;
            this.duration = duration;
            this.strength = strength;
            this.fadeOut = fadeOut;
            start = Value;
            playing.Add(this);
        }

        Vector3 Value
        {
            get => scale ? target.localScale : target.position;
            set
            {
                if (scale)
                    target.localScale = value;
                else
                    target.position = value;
            }
        }

        public Tweener SetAutoKill(bool autoKillOnCompletion)
        {
            autoKill = autoKillOnCompletion;
            return this;
        }

        public Tweener Pause()
        {
            paused = true;
            return this;
        }

        /// <summary>Plays again from the transform's current value.</summary>
        public void Restart()
        {
            if (!paused && elapsed < duration)
                Value = start;
            start = Value;
            elapsed = 0f;
            paused = false;
            if (!playing.Contains(this))
                playing.Add(this);
        }

        internal static void TickAll()
        {
            foreach (Tweener t in playing.ToArray())
                t.Tick();
        }

        void Tick()
        {
            if (target == null)
                playing.Remove(this);
            if (paused || elapsed >= duration || target == null)
                return;
            elapsed += Time.deltaTime;
            if (elapsed >= duration)
            {
                Value = start;
                if (autoKill)
                    playing.Remove(this);
                return;
            }
            float fade = fadeOut ? 1f - elapsed / duration : 1f;
            // Each frame takes a fresh uniform offset within plus or minus strength on each axis,
            // scaled down linearly when fadeOut is set. DOTween builds its shake from vibrato and
            // randomness instead, and this stub ignores those arguments as well as snapping.
            Value = start + new Vector3(Random.Range(-strength.x, strength.x), Random.Range(-strength.y, strength.y), Random.Range(-strength.z, strength.z)) * fade;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut) =>
            new Tweener(target, false, duration, new Vector3(strength, strength, strength), fadeOut);

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut) =>
            target.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut) =>
            new Tweener(target, true, duration, strength, fadeOut);
    }
}
