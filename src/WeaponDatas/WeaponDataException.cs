/*
 * Custom exception that carries only a message supplied by the caller.
 */
using System;

namespace WeaponDatas
{
    public class WeaponDataException : Exception {
        public WeaponDataException(string message) : base(message){}
    }
}
