// Stand-in for UnityEngine.Random (Unity engine, not available here): a seeded generator with Unity's range rules.
namespace UnityEngine
{
    public static class Random
    {
        static int _seed = System.Environment.TickCount;
        static System.Random _rng = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            set { _seed = value; _rng = new System.Random(value); }
        }

        // 0..1 inclusive
        public static float value { get { return (float)(_rng.Next(0, 16777217) / 16777216.0); } }

        // min inclusive, max exclusive (min when the range is empty)
        public static int Range(int min, int max) { return max <= min ? min : _rng.Next(min, max); }

        // both ends inclusive
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
