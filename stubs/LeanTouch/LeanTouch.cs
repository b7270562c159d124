// Stand-in for Lean Touch (1.x): the static finger events and properties the game reads. The host raises the
// finger events from typed `finger down|move|up X Y` commands.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition;
        public Vector2 LastScreenPosition;
        public bool IsOverGui;

        public Vector2 DeltaScreenPosition { get { return ScreenPosition - LastScreenPosition; } }

        public Ray GetRay()
        {
            var camera = Camera.main;
            return camera == null ? new Ray((Vector3)ScreenPosition, Vector3.forward) : camera.ScreenPointToRay(ScreenPosition);
        }
    }

    public static class LeanTouch
    {
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<LeanFinger> OnFingerHeldDown;
        public static event Action<LeanFinger> OnFingerTap;

        public static List<LeanFinger> Fingers { get; } = new List<LeanFinger>();
        public static float PinchScale { get; set; } = 1f;

        /// <summary>How far the fingers moved since the last move, in pixels.</summary>
        public static Vector2 DragDelta
        {
            get
            {
                var delta = Vector2.zero;
                foreach (var finger in Fingers)
                {
                    delta += finger.DeltaScreenPosition;
                }
                return Fingers.Count == 0 ? Vector2.zero : delta / Fingers.Count;
            }
        }

        /// <summary>Moves an object by a screen delta, turned into world units by the main camera.</summary>
        public static void MoveObject(Transform transform, Vector2 screenDelta)
        {
            var camera = Camera.main;
            if (transform == null || camera == null)
            {
                return;
            }
            var world = camera.ScreenToWorldPoint(screenDelta) - camera.ScreenToWorldPoint(Vector2.zero);
            transform.position += new Vector3(world.x, world.y, 0);
        }

        /// <summary>The host puts a finger down.</summary>
        public static void Down(Vector2 position, bool overGui)
        {
            var finger = new LeanFinger { Index = Fingers.Count, ScreenPosition = position, LastScreenPosition = position, IsOverGui = overGui };
            Fingers.Add(finger);
            if (OnFingerDown != null)
            {
                OnFingerDown(finger);
            }
        }

        /// <summary>The host moves the fingers to a position.</summary>
        public static void Move(Vector2 position)
        {
            foreach (var finger in Fingers)
            {
                finger.LastScreenPosition = finger.ScreenPosition;
                finger.ScreenPosition = position;
            }
        }

        /// <summary>The host lifts the fingers; one that did not move counts as a tap.</summary>
        public static void Up(Vector2 position)
        {
            foreach (var finger in Fingers.ToArray())
            {
                var moved = (finger.ScreenPosition - position).magnitude > 1f || finger.DeltaScreenPosition != Vector2.zero;
                finger.LastScreenPosition = finger.ScreenPosition;
                finger.ScreenPosition = position;
                Fingers.Remove(finger);
                if (!moved && OnFingerTap != null)
                {
                    OnFingerTap(finger);
                }
                if (OnFingerUp != null)
                {
                    OnFingerUp(finger);
                }
            }
        }

        /// <summary>Once a frame has passed, a finger held still has no delta.</summary>
        public static void Settle()
        {
            foreach (var finger in Fingers)
            {
                finger.LastScreenPosition = finger.ScreenPosition;
            }
            PinchScale = 1f;
        }
    }
}
