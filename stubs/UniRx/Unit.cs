// Stand-in for UniRx's Unit and Tuple (UniRx is not available here); UniRx.Tuple.Create makes the BCL's System.Tuple.
namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();

        public override string ToString() => "()";
    }

    public static class Tuple
    {
        public static System.Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2) => new System.Tuple<T1, T2>(item1, item2);
    }
}
