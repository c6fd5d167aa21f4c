/*
 * Holds one process-wide MonoBehaviour for code that is not itself a behaviour. InitBehaviour
 * stores it, and MainBehaviour returns it but throws until a non-null behaviour is stored.
 */
using System;


namespace NorvaDex.Core
{
    using System;
using UnityEngine;
    public sealed class NorvaDexCore
    {
        private NorvaDexCore()
        {
        }
        private static MonoBehaviour _MainBehaviour;
        public static void InitBehaviour(MonoBehaviour behaviour)
        {
            if (behaviour == null)
            {
                throw new Exception("behaviour must not be null!");
            }
            _MainBehaviour = behaviour;
        }
        /// <summary>
        /// The main behaviour
        /// </summary>
        /// <value>The main behaviour.</value>
        public static MonoBehaviour MainBehaviour
        {
            get
            {
                // A destroyed behaviour also compares equal to null in Unity, so the getter throws
                // once the stored object is destroyed.
                if (_MainBehaviour == null)
                {
                    throw new Exception("You must call the NorvaDexCore.InitBehaviour() first in the MonoBeheviour Start function !");
                }
                return _MainBehaviour;
            }
        }
    }
}
