/*
 * Serializable data for one zipline anchor: its transform, body and collider, plus previous and
 * next links forming a chain.
 */
using System;
using UnityEngine;

namespace BraneNor.Map
{
    [Serializable]
    public class ZiplineAnchor
    {
        public Transform t;
        public Rigidbody rb;
        public ZiplineAnchor previous;
        public ZiplineAnchor next;
        public Vector3 localPosition;
        public Quaternion nextAnchorRotation;
        public Collider col;
        public bool isLast;
    }
}
