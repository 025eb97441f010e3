// Stand-in for Unity, which can't run here: only the UnityEngine members that the NeoRetroBox code calls.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +( Vector2 a, Vector2 b )
		{
			return new Vector2( a.x + b.x, a.y + b.y );
		}
	}

	public struct Vector2Int
	{
		public int x;
		public int y;

		public void Set( int x, int y )
		{
			this.x = x;
			this.y = y;
		}
	}

	public static class Mathf
	{
		public static int RoundToInt( float f )
		{
			return ( int )System.Math.Round( f );
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		/// <summary>
		/// Unity's Random.value can return 1.0; NextDouble, used here, stays below 1.
		/// </summary>
		public static float value => ( float )random.NextDouble();

		public static int Range( int minInclusive, int maxExclusive )
		{
			return random.Next( minInclusive, maxExclusive );
		}

		public static float Range( float min, float max )
		{
			return min + ( max - min ) * value;
		}
	}
}
