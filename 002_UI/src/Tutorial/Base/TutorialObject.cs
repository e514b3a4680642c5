using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial.Base
{
    /// <summary>
    /// A scene marker the lessons find by name; several objects may share a name.
    /// </summary>
    public class TutorialObject : MonoBehaviour
    {
        /// <summary>
        /// Null when there is none.
        /// </summary>
        public static TutorialObject GetTutorialObject(string objectName)
        {
            throw new NotImplementedException("tutorial");
        }

        public static IEnumerable<TutorialObject> GetTutorialObjects(string objectName)
        {
            throw new NotImplementedException("tutorial");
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
