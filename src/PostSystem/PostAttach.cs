using System;
using Locus.NetMessage;

namespace PostSystem
{
    /// <summary>
    /// One attachment of a mail: the item vnum and its amount in data0 (the grade for a hero).
    /// </summary>
    public class PostAttach
    {
        public PostAttach() { }

        public PostAttach(int vnum, int data0)
        {
            this.vnum = vnum;
            this.data0 = data0;
        }

        [LidParam]
        public virtual int vnum { get; set; }

        [LidParam]
        public virtual int data0 { get; set; }
    }
}
