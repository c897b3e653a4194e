/*
 * Wraps a single WdPage in a serializable class.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
    [Serializable]
    public class contents
    {
        public WdPage WdPage { get; set; }
    }
}
