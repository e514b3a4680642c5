/*
 * Empty component type; TutorialView instantiates it as its arrow prefab.
 */
using UnityEngine;

namespace Tutorial {

  public class TutorialArrowView : MonoBehaviour {
  }

}
