using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DallaVo.DataManagement
{
    /// <summary>
    /// Asset holding data nodes, grouped by type name.
    /// </summary>
    public abstract class DataStorageAsset : ScriptableObject
    {
        protected Dictionary<string, DataStorageNode[]> nodeMap = new Dictionary<string, DataStorageNode[]>();

        /// <summary>
        /// Every node, as a new array, so nodes may be added or removed while it is walked.
        /// </summary>
        public DataStorageNode[] DataStorage => nodeMap.Values.SelectMany(nodes => nodes).ToArray();

        public List<TNode> GetDataStorageList<TNode>() where TNode : DataStorageNode => DataStorage.OfType<TNode>().ToList();

        public abstract Type BaseNodeType { get; }
        public abstract string[] NamePrefixList { get; }
    }
}
