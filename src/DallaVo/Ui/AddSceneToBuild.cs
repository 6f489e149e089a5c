using DallaVo;
using UnityEngine;

namespace DallaVo.Ui
{
    public class AddSceneToBuild : UnityBehaviour
    {
#if UNITY_EDITOR
        [SerializeField]
        private string scene;
#endif
    }
}
