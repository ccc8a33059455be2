/*
 * A model with one settable Name string and no other members.
 */
using System;

namespace RALTAVIO.Object.LimitModify
{
    public class LimitModel
    {
        public string Name { get; set; }
    }
}
