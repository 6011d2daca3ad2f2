// Plain stand-in for the Unity engine: the base of every engine object (ids, Destroy, Instantiate, null for destroyed).
using System;

namespace UnityEngine
{
    public class Object
    {
        internal static int lastId;

        private int _id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID()
        {
            return _id;
        }

        internal void NewId()
        {
            _id = ++lastId;
        }

        /// <summary>
        /// The object is destroyed at once; Unity waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyTree();
            else if ((object)obj != null)
                obj.destroyed = true;
        }

        public static Object Instantiate(Object original)
        {
            if ((object)original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject passes this cast; Unity also clones components and assets.
            GameObject copy = ((GameObject)original).Copy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
