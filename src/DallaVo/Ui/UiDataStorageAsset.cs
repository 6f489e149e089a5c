/*
 * A data storage asset for UI nodes that ties them to a UiManager. Initialise stores the manager
 * and then initialises each node, and Shutdown shuts the nodes down before clearing the manager.
 * At runtime, nodes are added as clones of a template and removed again. Each type's nodes are
 * kept as an array in nodeMap under the node type's name, and that array is rebuilt on every
 * change.
 */
using System;
using System.Collections.Generic;
using DallaVo.DataManagement;
using UnityEngine;
using UnityEngine.UI;

namespace DallaVo.Ui
{
    public class UiDataStorageAsset : DataStorageAsset, ExtendedSerialisationBehaviour.ISerialisationControl
    {
        [SerializeField] private bool globalData;
        [SerializeField] private bool persistentData;

        /// <summary>
        /// Global data allows both prefab and node references, while persistence is set separately.
        /// </summary>
        public bool AllowPrefabReferences => globalData;
        public bool AllowNodeReferences => globalData;
        public bool Persistent => persistentData;

        private UiManager uiManager;
        public UiManager Manager => uiManager;

        public List<UiDataStorageNode> UiDataStorage => GetDataStorageList<UiDataStorageNode>();

        public virtual void Initialise(UiManager ownerManager)
        {
            // The manager is set before the nodes initialise so that they can reach it through
            // Manager.
            uiManager = ownerManager;
            foreach (UiDataStorageNode node in DataStorage)
                node.OnInitialise();
        }

        public virtual void Shutdown()
        {
            foreach (UiDataStorageNode node in DataStorage)
                node.OnShutdown();

            // Cleared only after every node has shut down, so shutdown code can still read
            // Manager.
            uiManager = null;
        }

        public override Type BaseNodeType => typeof(UiDataStorageNode);
        public override string[] NamePrefixList => new[] { "DataStorage", "UiDataStorageNode", "UiData" };

        public TNode AddNode<TNode>(ref UiDataStorageNode.ReferenceMap referenceMap, TNode original, string customIdentifier = null) where TNode : UiDataStorageNode => (TNode) AddNode(ref referenceMap, typeof(TNode), original, customIdentifier);
        /// <summary>
        /// The map key is nodeType.Name, not the clone's runtime type, so RemoveNode must be given
        /// the same type. With two nodes already stored, a three-slot array is built with the clone
        /// at index 2.
        /// </summary>
        public UiDataStorageNode AddNode(ref UiDataStorageNode.ReferenceMap referenceMap, Type nodeType, UiDataStorageNode original, string customIdentifier = null)
        {
            UiDataStorageNode clone = Instantiate(original);

            string typeName = nodeType.Name;
            if (!nodeMap.TryGetValue(typeName, out DataStorageNode[] typeNodes))
            {
                typeNodes = new DataStorageNode[] { clone };
            }
            else
            {
                DataStorageNode[] newTypeNodes = new DataStorageNode[typeNodes.Length + 1];
                Array.Copy(typeNodes, newTypeNodes, typeNodes.Length);

                newTypeNodes[typeNodes.Length] = clone;
                typeNodes = newTypeNodes;
            }

            nodeMap[typeName] = typeNodes;

            // The clone is linked to this asset and labelled before OnAddNode and OnInitialise
            // run.
            clone.asset = this;
            clone.customIdentifier = customIdentifier;
            clone.OnAddNode(ref referenceMap);
            clone.OnInitialise();
            
            return clone;
        }

        /// <summary>
        /// The node must be stored under nodeType's name. After it leaves the map it receives
        /// OnRemoveNode, then OnShutdown, and is then destroyed.
        /// </summary>
        public void RemoveNode(Type nodeType, UiDataStorageNode node)
        {
            string typeName = nodeType.Name;

            DataStorageNode[] typeNodes = nodeMap[typeName];
            if (typeNodes.Length == 1)
            {
                nodeMap.Remove(typeName);
            }
            else
            {
                DataStorageNode[] newTypeNodes = new DataStorageNode[typeNodes.Length - 1];
                int index = 0;

                foreach (DataStorageNode child in typeNodes)
                {
                    if (child != node)
                    {
                        newTypeNodes[index++] = child;
                    }
                }

                nodeMap[typeName] = newTypeNodes;
            }

            node.OnRemoveNode();
            node.OnShutdown();
            Destroy(node);
        }
    }
}
