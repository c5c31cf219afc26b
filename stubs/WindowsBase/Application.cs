// Stand-in for WPF's System.Windows.Application, which does not run on Linux:
// only the members that MovieMaker calls.
using System.Collections;

namespace System.Windows
{
    public class Application
    {
        /// <summary>
        /// The application object of this process: the last one constructed.
        /// </summary>
        public static Application Current { get; private set; }

        /// <summary>
        /// Application-scope properties.
        /// </summary>
        public IDictionary Properties { get; } = new Hashtable();

        public Application()
        {
            Current = this;
        }
    }
}
