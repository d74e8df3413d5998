// Stand-in for UniRx's Unit, the "no value" value that Observable.Start emits.
namespace UniRx
{
    public readonly struct Unit
    {
        internal static readonly Unit Default = default;

        public override bool Equals(object obj) => obj is Unit;

        public override int GetHashCode() => 0;

        public override string ToString() => "()";
    }
}
