/*
 * Holds four string settings named IP, Version, VersionIP and debug, with no behavior.
 */
using System;

namespace RALTAVIO.Object
{
    public class IPLIST
    {
        public string IP { get; set; }

        public string Version { get; set; }

        public string VersionIP { get; set; }

        public string debug { get; set; }
    }
}
