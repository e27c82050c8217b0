/*
 * Declares Rent's serializable Buttons struct, which has no fields.
 */
using System;

namespace QuaroRio.Application.Screens
{
    public partial class Rent
    {
        [Serializable]
        public struct Buttons
        {
        }
    }
}
