// Stand-in for the Beebyte obfuscator's attributes. Nothing is obfuscated here, so they only mark
// the classes and methods whose names must stay.
using System;

namespace Beebyte.Obfuscator
{
    public class SkipAttribute : Attribute
    {
    }

    public class SkipRenameAttribute : Attribute
    {
    }
}
