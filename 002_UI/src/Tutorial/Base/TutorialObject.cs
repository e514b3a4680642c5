using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tutorial.Base
{
    /// <summary>
    /// A scene marker the lessons find by name; several objects may share a name. It stays findable while
    /// inactive, from its Awake until it is destroyed.
    /// </summary>
    public class TutorialObject : MonoBehaviour
    {
        private static readonly List<TutorialObject> _objects = new List<TutorialObject>();

        public string objectName;

        /// <summary>
        /// The object this one stands in for, if any (see Battle.ActivateProxiedObject).
        /// </summary>
        public GameObject proxiedObject;

        /// <summary>
        /// Null when there is none.
        /// </summary>
        public static TutorialObject GetTutorialObject(string objectName)
        {
            return GetTutorialObjects(objectName).FirstOrDefault();
        }

        public static IEnumerable<TutorialObject> GetTutorialObjects(string objectName)
        {
            return _objects.Where(x => x != null && x.objectName == objectName).ToList();
        }

        /// <summary>
        /// Makes the object stand for the name.
        /// </summary>
        public static TutorialObject Mark(GameObject target, string objectName)
        {
            var mark = target.AddComponent<TutorialObject>();
            mark.objectName = objectName;
            return mark;
        }

        /// <summary>
        /// A new child of the parent for each name, standing for it: the places that hints and arrows are shown at.
        /// </summary>
        public static void AddChildren(Transform parent, params string[] objectNames)
        {
            foreach (var objectName in objectNames)
            {
                Mark(new GameObject(objectName), objectName).transform.parent = parent;
            }
        }

        private void Awake()
        {
            _objects.Add(this);
        }

        private void OnDestroy()
        {
            _objects.Remove(this);
        }
    }

    public static class TutorialLog
    {
        public static void Write(string format, params object[] args)
        {
            NorleTia.Log.Trace(format, args);
        }
    }
}
