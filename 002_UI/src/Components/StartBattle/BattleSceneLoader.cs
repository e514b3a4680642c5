/*
 * Empty obsolete component with no behaviour; scenes are switched through the model's view
 * controller.
 */
using UnityEngine;

namespace Components.StartBattle
{
    [System.Obsolete("Use viewController (from code) instead")]
    public class BattleSceneLoader : MonoBehaviour
    {
    }
}
