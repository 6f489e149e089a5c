using DallaVo;
using UnityEngine;
#if UNITY_EDITOR
using System.Linq;
using UnityEditor;
#endif

namespace DallaVo.Ui
{
    public class AddSceneToBuild : UnityBehaviour
    {
#if UNITY_EDITOR
        [SerializeField]
        private string scene;

        /// <summary>
        /// Adds the scene to the build settings, enabled, when it is set and not there yet.
        /// </summary>
        private void OnValidate()
        {
            if (!string.IsNullOrEmpty(scene) && !EditorBuildSettings.scenes.Any(buildScene => buildScene.path == scene))
            {
                EditorBuildSettings.scenes = EditorBuildSettings.scenes.Append(new EditorBuildSettingsScene(scene, true)).ToArray();
            }
        }
#endif
    }
}
