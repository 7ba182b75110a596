/*
 * Gives each type T one shared instance, created lazily on first access.
 */
namespace IntranetAlvatec.Classes
{
    public class CrossBase<T> where T : new()
    {
        private static T current;
        private static object syncLocker = new object();

        /// <summary>
        /// Double-checked locking ensures only one instance is created when threads race on first
        /// access. Reset swaps in a new instance, and references taken earlier keep the old one.
        /// </summary>
        public static T Current
        {
            get
            {
                if (current == null)
                {
                    lock (syncLocker)
                    {
                        if (current == null)
                        {
                            current = new T();
                        }
                    }
                }
                return current;
            }
            private set
            {
                current = value;
            }
        }

        public static void Reset()
        {
            current = new T();
        }
    }
}
