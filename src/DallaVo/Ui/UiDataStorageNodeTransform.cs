/*
 * A UI data node that holds screen values (rectangle, position and rotation) and a map of
 * per-identifier instance records. RegisterInstance adds or updates a record and raises
 * registerInstanceEvent. A node that follows this one is subscribed to that event and copies the
 * matching instance's position or rectangle, plus a fixed offset, into its own value fields.
 * Starting a new follow or shutting down removes the old subscription, so each node follows at
 * most one target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DallaVo.Ui
{
    public class UiDataStorageNodeTransform : UiDataStorageNode
    {
        public RectangleValue screenRectangle;
        public Vector3Value screenPosition;
        public FloatValue rotation;
        public float screenPositionWeight = 1;

        private UiDataStorageNodeTransform followTransform;
        private FollowMode followMode;
        private Vector3 followScreenOffset;
        private string followId;

        public bool IsInFollowMode { get; private set; }

        [NonSerialized] public Camera scaleCamera;
        [NonSerialized] public Vector3 scaleOffset;
        [NonSerialized] public float scaleMultiplier;

        public enum FollowMode
        {
            Rectangle,
            Position
        }

        #region Following

        public event Action<string, UiDataStorageNodeTransform> registerInstanceEvent;

        /// <summary>
        /// Unfollowing first removes any earlier subscription, so only one is active at a time.
        /// follow must not be null, because subscribing to its event dereferences it. A null or
        /// empty id tracks the first instance on any registration.
        /// </summary>
        public void FollowOtherElement(UiDataStorageNodeTransform follow, FollowMode mode, Vector3 screenOffset, string id = null)
        {
            // Make sure we're always not following
            UnfollowOtherElement();

            followTransform = follow;
            followMode = mode;
            followScreenOffset = screenOffset;
            followId = id;

            followTransform.registerInstanceEvent += UpdateFollowOtherElement;
            IsInFollowMode = true;
        }

        private void UpdateFollowOtherElement(string id, UiDataStorageNodeTransform transform)
        {
            // Handlers are only added to the followed node's event, so any other sender means the
            // follow state no longer matches the subscription.
            if (transform != followTransform)
            {
                throw new InvalidOperationException($"Got and event from a transform that isn't being followed");
            }

            switch (followMode)
            {
                case FollowMode.Position:
                    // Without an id, every registration of any identifier refreshes from the first
                    // instance; with an id, only registrations of that identifier do.
                    if (string.IsNullOrEmpty(followId))
                    {
                        screenPosition.Value = followTransform.FirstInstancePosition + followScreenOffset;
                    }
                    else if (id == followId)
                    {
                        screenPosition.Value = followTransform.GetInstancePosition(followId) + followScreenOffset;
                    }

                    break;
                case FollowMode.Rectangle:
                    if (string.IsNullOrEmpty(followId))
                    {
                        screenRectangle.Value = followTransform.FirstInstanceRectangle.Offset(followScreenOffset);
                    }
                    else if (id == followId)
                    {
                        screenRectangle.Value = followTransform.GetInstanceRectangle(followId).Offset(followScreenOffset);
                    }

                    break;
                default:
                    throw new ArgumentException($"Cannot update transform in this mode: {followMode}");
            }
        }

        public void UnfollowOtherElement()
        {
            IsInFollowMode = false;

            if (followTransform != null && followTransform.registerInstanceEvent != null)
            {
                followTransform.registerInstanceEvent -= UpdateFollowOtherElement;
            }

            followTransform = null;
            followId = null;
        }

        #endregion

        public override void OnShutdown()
        {
            // Stops following, then drops every handler on this node's own event so that no
            // follower is called after shutdown.
            UnfollowOtherElement();
            registerInstanceEvent = null;

            base.OnShutdown();
        }

        private class Instance
        {
            public bool enabled;
            public Vector3 position;
            public Rect rectangle;
            public float rotation;
        }

        /// <summary>
        /// Keyed by identifier; records are reused, so registering an identifier again overwrites
        /// its values in place.
        /// </summary>
        private Dictionary<string, Instance> instanceMap = new Dictionary<string, Instance>();

        public void RegisterInstance(string identifier, bool enabled, Vector3 screenPosition, Rect screenRectangle, float screenRotation)
        {
            // A null or empty identifier stores nothing and raises no event.
            if (string.IsNullOrEmpty(identifier)) return;

            if (!instanceMap.TryGetValue(identifier, out var instance))
            {
                instance = new Instance();
                instanceMap.Add(identifier, instance);
            }

            instance.enabled = enabled;
            instance.position = screenPosition;
            instance.rectangle = screenRectangle;
            instance.rotation = screenRotation;

            // Raised after the record is written, so handlers that read GetInstancePosition or
            // GetInstanceRectangle see the new values.
            if (registerInstanceEvent != null) registerInstanceEvent(identifier, this);
        }

        public void UnregisterInstance(string identifier)
        {
            // Removal raises no event, so followers keep the last values they copied.
            if (!string.IsNullOrEmpty(identifier))
                instanceMap.Remove(identifier);
        }
        
        /// <summary>
        /// First throws InvalidOperationException when no instance is registered, so the
        /// FirstInstance properties need InstanceCount above zero.
        /// </summary>
        private Instance FirstInstance => instanceMap.Values.First();
        public int InstanceCount => instanceMap.Count;
        public bool HasEnabledInstance() => TryGetEnabledInstance(out var _);

        /// <summary>
        /// Returns the first enabled key in the map's enumeration order, or null and false when
        /// none is enabled.
        /// </summary>
        public bool TryGetEnabledInstance(out string identifier)
        {
            foreach (var key in instanceMap.Keys)
            {
                if (instanceMap[key].enabled)
                {
                    identifier = key;
                    return true;
                }
            }

            identifier = null;
            return false;
        }

        public bool FirstInstanceEnabled => FirstInstance.enabled;
        public Vector3 FirstInstancePosition => FirstInstance.position;
        public Rect FirstInstanceRectangle => FirstInstance.rectangle;
        public float FirstInstanceRotation => FirstInstance.rotation;
        
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an identifier that was never
        /// registered or has been unregistered.
        /// </summary>
        public bool GetInstanceEnabled(string identifier) => instanceMap[identifier].enabled;
        public Vector3 GetInstancePosition(string identifier) => instanceMap[identifier].position;
        public Rect GetInstanceRectangle(string identifier) => instanceMap[identifier].rectangle;
    }
}
