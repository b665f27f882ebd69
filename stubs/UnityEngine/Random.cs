// Stand-in for UnityEngine.Random: a shared pseudo-random source.
namespace UnityEngine
{
	public sealed class Random
	{
		static readonly System.Random source = new System.Random();

		// int form: max exclusive, as Unity's
		public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
	}
}
