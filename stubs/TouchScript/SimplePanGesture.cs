// Stand-in of the TouchScript plug-in: a pan is a mouse drag that starts on the object.
using System;
using UnityEngine;

namespace TouchScript.Gestures.Simple
{
    public class SimplePanGesture : Gesture
    {
        public event EventHandler<EventArgs> PanStarted, Panned, PanCompleted;

        [SerializeField]
        Vector3 projectionNormal = Vector3.up;

        /// <summary>Normal of the projection plane in the object's local space.</summary>
        public Vector3 ProjectionNormal
        {
            get { return projectionNormal; }
            set { projectionNormal = value; }
        }

        /// <summary>The pointer on the projection plane, in world space.</summary>
        public Vector3 WorldTransformCenter { get; private set; }

        bool pressed, panning;
        Vector3 pressPosition, lastPosition;

        void Update()
        {
            var pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                pressed = IsOnObject(pos);
                panning = false;
                pressPosition = lastPosition = pos;
            }
            else if (pressed && !panning && (pos - pressPosition).magnitude > MoveThreshold)
            {
                // The pan starts where the press was, so the first Panned carries the whole move.
                panning = true;
                raise(PanStarted, pressPosition);
            }
            if (panning && pos != lastPosition)
                raise(Panned, pos);
            lastPosition = pos;
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                pressed = false;
                if (panning)
                {
                    panning = false;
                    raise(PanCompleted, pos);
                }
            }
        }

        void raise(EventHandler<EventArgs> handler, Vector3 screenPos)
        {
            WorldTransformCenter = project(screenPos);
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The pointer ray met with the plane through the object's position; a ray parallel to
        /// that plane uses the plane facing the camera.
        /// </summary>
        Vector3 project(Vector3 screenPos)
        {
            var cam = Camera.main;
            var ray = cam.ScreenPointToRay(screenPos);
            var normal = transform.TransformDirection(projectionNormal);
            var facing = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(facing) < 1e-4f)
            {
                normal = cam.transform.forward;
                facing = Vector3.Dot(ray.direction, normal);
            }
            var distance = Vector3.Dot(transform.position - ray.origin, normal) / facing;
            return ray.origin + ray.direction * distance;
        }
    }
}
