// Stand-in for the Spec Explorer runtime (namespace Microsoft.Modeling), which no registry serves.
// It holds only what the models call. The exploration host is not rebuilt: the Runner classes and
// the tests call the rules in turn, a condition that does not hold throws, and coverage of captured
// requirements is not reported.
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Microsoft.Modeling
{
    public static class Condition
    {
        public static void IsTrue(bool condition)
        {
            if (!condition)
                throw new InvalidOperationException("Condition does not hold: the step is not enabled in this state.");
        }

        public static void IsFalse(bool condition)
        {
            IsTrue(!condition);
        }
    }

    public static class Requirement
    {
        public static void Capture(string id)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuleAttribute : Attribute
    {
        public string Action { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TypeBindingAttribute : Attribute
    {
        public TypeBindingAttribute(string typeName)
        {
        }
    }

    /// <summary>An immutable sequence; equal to another with the same items in the same order.</summary>
    public class Sequence<T>
    {
        private readonly ImmutableList<T> items;

        public Sequence() : this(ImmutableList<T>.Empty)
        {
        }

        private Sequence(ImmutableList<T> items)
        {
            this.items = items;
        }

        public Sequence<T> Add(T item)
        {
            return new Sequence<T>(items.Add(item));
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        public override bool Equals(object obj)
        {
            Sequence<T> other = obj as Sequence<T>;
            return other != null && items.SequenceEqual(other.items);
        }

        public override int GetHashCode()
        {
            int h = 0;
            foreach (T item in items)
                h = h * 31 + (item == null ? 0 : item.GetHashCode());
            return h;
        }

        public override string ToString()
        {
            return "[" + string.Join(",", items) + "]";
        }
    }
}
