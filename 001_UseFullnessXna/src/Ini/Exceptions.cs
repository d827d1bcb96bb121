/*
 * Debugger display helpers: each class keeps the INIFile or INISection passed to its constructor
 * and shows its entries as an array of key/value pairs, which ExceptionHelper.ToArray rebuilds on
 * each read of Items.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace UseFullness.Ini
{
    internal sealed class UseFullness_INIFileDebugView
    {
        private INIFile file;

        public UseFullness_INIFileDebugView(INIFile file)
        {
            this.file = file;
        }

        /// <summary>
        /// RootHidden makes the debugger list the array's pairs directly under the object, in place
        /// of a single Items node.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public KeyValuePair<string, INISection>[] Items
        {
            get
            {
                return ExceptionHelper.ToArray<KeyValuePair<string, INISection>>(file);
            }
        }
    }

    internal sealed class UseFullness_INISectionDebugView
    {
        private INISection section;

        public UseFullness_INISectionDebugView(INISection section)
        {
            this.section = section;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public KeyValuePair<string, INIProperty>[] Items
        {
            get
            {
                return ExceptionHelper.ToArray<KeyValuePair<string, INIProperty>>(section);
            }
        }
    }
}
