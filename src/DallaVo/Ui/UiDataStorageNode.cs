using System;
using System.Collections.Generic;
using DallaVo.DataManagement;
using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Base of the interface data nodes: hooks for the asset's life cycle, and the remapping of
    /// references when a node is copied into an asset.
    /// </summary>
    public class UiDataStorageNode : DataStorageNode
    {
        public virtual void OnInitialise()
        {
        }

        public virtual void OnShutdown()
        {
        }

        public virtual void OnRemoveNode()
        {
        }

        /// <summary>
        /// Overrides pass each node reference through the map.
        /// </summary>
        public virtual void RemapReferences(ReferenceMap referenceMap)
        {
        }

        /// <summary>
        /// Called on a copy just added to its asset; makes the map for that asset when none is
        /// given.
        /// </summary>
        public void OnAddNode(ref ReferenceMap referenceMap)
        {
            if (referenceMap == null)
            {
                referenceMap = new ReferenceMap((UiDataStorageAsset) asset);
            }

            RemapReferences(referenceMap);
        }

        protected Func<string, string> LocalisationConverter
        {
            get
            {
                var manager = ((UiDataStorageAsset) asset).Manager;
                return manager != null ? manager.LocalisationConverter : null;
            }
        }

        /// <summary>
        /// Replaces references to nodes of other assets with copies in its asset, one copy for
        /// each original, so a copied node never points into the original asset.
        /// </summary>
        public class ReferenceMap
        {
            private readonly UiDataStorageAsset asset;
            private readonly Dictionary<UiDataStorageNode, UiDataStorageNode> copies = new Dictionary<UiDataStorageNode, UiDataStorageNode>();

            public ReferenceMap(UiDataStorageAsset asset)
            {
                this.asset = asset;
            }

            public TNode Remap<TNode>(TNode node) where TNode : UiDataStorageNode
            {
                if (node == null || node.asset == asset)
                {
                    return node;
                }

                if (!copies.TryGetValue(node, out var copy))
                {
                    var map = this;
                    copy = asset.AddNode(ref map, node.GetType(), node);
                    copies.Add(node, copy);
                }

                return (TNode) copy;
            }
        }

        /// <summary>
        /// A serialised value of a node.
        /// </summary>
        [Serializable]
        public class NodeValue<TValue>
        {
            [SerializeField]
            private TValue value;

            public TValue Value
            {
                get => value;
                set => this.value = value;
            }
        }

        /// <summary>
        /// A serialised rectangle.
        /// </summary>
        [Serializable]
        public class RectangleValue : NodeValue<Rect>
        {
        }

        /// <summary>
        /// A serialised vector.
        /// </summary>
        [Serializable]
        public class Vector3Value : NodeValue<Vector3>
        {
        }

        /// <summary>
        /// A serialised number.
        /// </summary>
        [Serializable]
        public class FloatValue : NodeValue<float>
        {
        }
    }
}
