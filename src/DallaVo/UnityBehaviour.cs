using UnityEngine;

namespace DallaVo
{
    /// <summary>
    /// Base of the toolkit's behaviours.
    /// </summary>
    public class UnityBehaviour : MonoBehaviour
    {
    }
}
