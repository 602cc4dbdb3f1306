/*
 * Keeps this object at the target's position plus an offset, 7.5 units up by default, after each
 * frame's updates.
 */
using UnityEngine;

namespace UnitySampleAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);

        private void LateUpdate()
        {
            transform.position = target.position + offset;
        }
    }
}
