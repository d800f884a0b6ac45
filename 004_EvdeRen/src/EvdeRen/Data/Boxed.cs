/*
 * Immutable wrapper with value equality: two boxes are equal when their values are equal under the
 * default comparer, and a null value hashes to zero.
 */
using System.Collections.Generic;

namespace EvdeRen.Data
{
    public class Boxed<T>
    {
        public T Value { get; }

        public Boxed(T value)
        {
            Value = value;
        }

        public override bool Equals(object obj)
        {
            return obj is Boxed<T> other && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : EqualityComparer<T>.Default.GetHashCode(Value);
        }
    }
}
